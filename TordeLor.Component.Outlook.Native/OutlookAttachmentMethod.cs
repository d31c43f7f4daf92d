using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Attachment method of message object data.
	/// </summary>
	[Guid("08D8146E-B8F4-4C27-8ACF-A5B9037A0BC1")]
	public enum OutlookAttachmentMethod
	{
		/// <summary>
		/// Microsoft Office document attachment.
		/// </summary>
		OLEObject = 6,
		/// <summary>
		/// Incorporates a nested message into the MIME message's body part.
		/// </summary>
		EmbededMessage = 5,
		/// <summary>
		/// Indicates that no data is physically attached to the message and that there is no
		/// hyperlink to which the user can resolve.
		/// </summary>
		ByReferenceOnly = 4,
		/// <summary>
		/// Indicates that no data is physically attached to the message but that there is a
		/// hyperlink to which the user can resolve.
		/// </summary>
		ByReferenceResolve = 3,
		/// <summary>
		/// Indicates that no data is physically attached to the message but that there is a
		/// hyperlink. Do not resolve if obtaining data requires user action.
		/// </summary>
		ByReference = 2,
		/// <summary>
		/// Includes data in the message body.
		/// </summary>
		ByValue = 1,
		/// <summary>
		/// Attachment method is unknown or don't specified.
		/// </summary>
		None = 0,
	}
}
