using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Address display line token of message's recipient or address list container of recipients.
	/// </summary>
	[Guid("28E9B28C-FBF0-4745-B146-2DF4051B05C9")]
	public enum OutlookAddressType
	{
		/// <summary>
		/// The address is listed in distribution list.
		/// </summary>
		Distlist = 7,
		/// <summary>
		/// Reply-to recipient.
		/// </summary>
		ReplyTo = 6,
		/// <summary>
		/// From recipient.
		/// </summary>
		From = 5,
		/// <summary>
		/// Original sender recipient.
		/// </summary>
		Sender = 4,
		/// <summary>
		/// Blind Copy (Bcc) recipient.
		/// </summary>
		Bcc = 3,
		/// <summary>
		/// Carbon Copy (Cc) recipient.
		/// </summary>
		Cc = 2,
		/// <summary>
		/// To recipient.
		/// </summary>
		To = 1,
		/// <summary>
		/// Address type is unknown or don't specified.
		/// </summary>
		Unknown = 0,
	}
}
