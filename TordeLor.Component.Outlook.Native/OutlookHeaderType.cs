using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Header name token of Mime transport header in message.
	/// </summary>
	[Guid("73FA8392-E74E-405E-8FBA-2328463E7830")]
	public enum OutlookHeaderType
	{
		/// <summary>
		/// Header token is known tag.
		/// </summary>
		KnownTag = 2,
		/// <summary>
		/// Header token is named tag.
		/// </summary>
		Named = 1,
		/// <summary>
		/// Unknown header identifier.
		/// </summary>
		None = 0,
		/// <summary>
		/// Header type is unknown or hasn't been detected correctly.
		/// </summary>
		Unknown = -1,
	}
}
