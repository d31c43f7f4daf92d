/*
 * Account kinds as plain values 0 to 9; UseFolder (3) has the same bits as UseDefault |
 * UseMessage, so values can't be combined.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	[Guid("6EA1B904-AF57-4907-BD62-20B8B5150C0A"), ComVisible(true)]
	public enum OutlookAccountType {
		Unknown       = 0,
		UseDefault    = 0x0001,
		UseMessage    = 0x0002,
		UseFolder     = 0x0003,
		UseStorage    = 0x0004,
		POP3Account   = 0x0005,
		IMAP4Account  = 0x0006,
		MAPIAccount   = 0x0007,
		HotmailAccount= 0x0008,
		LDAPAccount   = 0x0009,
	}

}
