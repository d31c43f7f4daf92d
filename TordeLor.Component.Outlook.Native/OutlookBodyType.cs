using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Body type of message object data.
	/// </summary>
	[Guid("CB987140-A699-4D3C-BB7C-6AFF5ADB6F02")]
	public enum OutlookBodyType
	{
		/// <summary>
		/// Body type is Plain text (ASCII).
		/// </summary>
		Text = 2,
		/// <summary>
		/// Body type is Clear singed plain text (ASCII).
		/// </summary>
		ClearSigned = 4,
		/// <summary>
		/// Body type is compressed MIME Rich text.
		/// </summary>
		Rtf = 3,
		/// <summary>
		/// Body type is MIME Hypertext.
		/// </summary>
		Html = 1,
		/// <summary>
		/// Body type is unknown or body is empty.
		/// </summary>
		None = 0,
		/// <summary>
		/// Body type is not defined in OneOff entry.
		/// </summary>
		Unknown = 65535,
	}
}
