/*
 * Flags for item kinds, one bit each, so a mask can cover several: Message | Contact gives 0x0A.
 * Bits 0x200 to 0x800 are unused, and Unknown is a bit of its own (0x10000), not zero.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	[Guid("A676A576-98B5-4748-91CE-DAC25204AF05"), ComVisible(true)]
	[Flags]
	public enum OutlookItemType {
		None          = 0x00000000,
		Item			    = 0x00000001,
		Message		    = 0x00000002,
		Appointment	  = 0x00000004,
		Contact			  = 0x00000008,
		Task			    = 0x00000010,
		JournalEntry	= 0x00000020,
		Post			    = 0x00000040,
		Note			    = 0x00000080,
		Address			  = 0x00000100,
		Storage			  = 0x00001000,
		Folder			  = 0x00002000,
    Account			  = 0x00004000,
    AddressBook   = 0x00008000,
    Unknown       = 0x00010000,
	}
}
