/*
 * Body format bits Rtf, Html and Text, with Native at 0x10000 apart from them, so Native | Html
 * gives 0x10002.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	[Guid("BC3555CB-546B-458D-B682-25499A5CBC75"), ComVisible(true)]
	[Flags]
	public enum OutlookNativeBodyType {
		None   = 0,

		Native = 0x00010000,
		Rtf    = 0x00000001,
		Html   = 0x00000002,
		Text   = 0x00000004,
	}

}
