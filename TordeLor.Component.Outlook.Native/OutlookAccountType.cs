using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Logon type of normal mail account.
	/// </summary>
	[Guid("6EA1B904-AF57-4907-BD62-20B8B5150C0A")]
	public enum OutlookAccountType
	{
		/// <summary>
		/// Account is stored in LDAP directory.
		/// </summary>
		LDAPAccount = 9,
		/// <summary>
		/// Hotmail account.
		/// </summary>
		HotmailAccount = 8,
		/// <summary>
		/// Other standard MAPI account.
		/// </summary>
		MAPIAccount = 7,
		/// <summary>
		/// Account is stored in IMAP4 server.
		/// </summary>
		IMAP4Account = 6,
		/// <summary>
		/// Account is stored in POP3 server.
		/// </summary>
		POP3Account = 5,
		/// <summary>
		/// Account is stored in selected storage.
		/// </summary>
		UseStorage = 4,
		/// <summary>
		/// Account is stored in selected folder.
		/// </summary>
		UseFolder = 3,
		/// <summary>
		/// Account is stored in selected message.
		/// </summary>
		UseMessage = 2,
		/// <summary>
		/// Account is stored in default (profile) folder.
		/// </summary>
		UseDefault = 1,
		/// <summary>
		/// Account type is unknown or is system user account.
		/// </summary>
		Unknown = 0,
	}
}
