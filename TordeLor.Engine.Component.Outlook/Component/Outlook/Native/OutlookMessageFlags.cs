/*
 * Message state flags, one bit each; a read message with attachments is Read | HasAttach, which
 * gives 0x11.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	[Guid("4913CFCD-EDA6-4C6A-9C89-5E5A2134DA72"), ComVisible(true)]
	[Flags]
	public enum OutlookMessageFlags {
		None          = 0x00000000,

		Read          = 0x00000001,
		Unmodified    = 0x00000002,
		Submit        = 0x00000004,
		Unsent        = 0x00000008,
		HasAttach     = 0x00000010,
	}

}
