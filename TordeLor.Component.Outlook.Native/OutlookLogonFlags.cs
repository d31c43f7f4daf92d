using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Flags that control logon profile parameters.
	/// </summary>
	[Guid("1C88252C-2676-4236-84E9-C49488306823")]
	public enum OutlookLogonFlags
	{
		/// <summary>
		/// Use short session timeout.
		/// </summary>
		TimeoutShort = 1048576,
		/// <summary>
		/// Display password dialog box.
		/// </summary>
		PasswordUI = 131072,
		/// <summary>
		/// Don't start mail folders.
		/// </summary>
		NoMail = 32768,
		/// <summary>
		/// Display service configuration dialog box.
		/// </summary>
		ServiceUI = 8192,
		/// <summary>
		/// Force download of messages.
		/// </summary>
		ForecDownload = 4096,
		/// <summary>
		/// Use extended logon.
		/// </summary>
		Extended = 32,
		/// <summary>
		/// Set specific profile.
		/// </summary>
		ExplicitProfile = 16,
		/// <summary>
		/// Allow other clients to share session.
		/// </summary>
		AllowOthers = 8,
		/// <summary>
		/// Start new session.
		/// </summary>
		NewSession = 2,
		/// <summary>
		/// Display logon dialog box.
		/// </summary>
		LogonUI = 1,
	}
}
