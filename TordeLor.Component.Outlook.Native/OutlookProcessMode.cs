using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Mode of message processing.
	/// </summary>
	[ComVisible(true)]
	[Guid("24082346-0E0F-4FC2-A171-0B986DFC2A04")]
	public enum OutlookProcessMode
	{
		/// <summary>
		/// Process outgoing messages.
		/// </summary>
		Outgoing = 3,
		/// <summary>
		/// Process incoming messages.
		/// </summary>
		Incoming = 2,
		/// <summary>
		/// Process manually.
		/// </summary>
		Manual = 1,
		/// <summary>
		/// No processing.
		/// </summary>
		None = 0,
		/// <summary>
		/// All processing modes.
		/// </summary>
		All = 4,
	}
}
