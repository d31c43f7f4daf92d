using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Specifies the type of an item. The default value for <b>Read</b> state is False.
	/// </summary>
	[Guid("F0BB6A59-7D4E-47B8-806A-71042D8AE8BE")]
	public enum OutlookMessageType
	{
		/// <summary>
		/// The message has been read. 
		/// </summary>
		Read = 2,
		/// <summary>
		/// The message has not been read. 
		/// </summary>
		Unread = 1,
		/// <summary>
		/// Ignore message type value.
		/// </summary>
		All = 0,
	}
}
