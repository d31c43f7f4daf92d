/*
 * Flags for address collection sources, one bit each, so they combine: ContactFolder | EntryArray
 * gives 0x5.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	[Guid("1C919BF2-8868-4D9E-940C-B303F0295EF2"), ComVisible(true)]
	[Flags]
	public enum OutlookAddressCollectionType {
		Unknown       = 0,
		ContactFolder = 0x00000001,
		PersonalGroup = 0x00000002,
		EntryArray    = 0x00000004,
		BinaryStream  = 0x00000008,
	}

}
