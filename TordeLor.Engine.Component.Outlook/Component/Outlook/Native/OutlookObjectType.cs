/*
 * Object kinds that IRJSessionManager.CreateObject takes as its only argument, numbered 0x1 to
 * 0x19 with None as zero. With no Flags attribute the values run in sequence rather than as bits.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	[Guid("80C80A83-A21A-4E90-B1C3-432B2E8D0376"), ComVisible(true)]
	public enum OutlookObjectType {
		None						    = 0x00000000,
		
		/// <summary>
		/// The numbering differs from OutlookItemType: Message is 2 in both, but Contact is 4 here
		/// and 0x8 there, so a cast between the two enums gives the wrong kind.
		/// </summary>
		Item					      = 0x00000001,
		Message				      = 0x00000002,
    Appointment		      = 0x00000003,
    Contact			      	= 0x00000004,
		Task				          = 0x00000005,
		Journal				        = 0x00000006,
		Post						      = 0x00000007,
		Note				          = 0x00000008,
		AddressInfo				    = 0x00000009,
		Attachment				    = 0x0000000A,
    Header                = 0x0000000B,
    FolderInfo            = 0x0000000C,
    ItemInfo              = 0x0000000D,
    StorageInfo           = 0x0000000E,
    CheckItem             = 0x0000000F,
    Category              = 0x00000010,
    CategoryCollection    = 0x00000011,
    Restriction           = 0x00000012,
    RestrictionItem       = 0x00000013,
    AccountInfo           = 0x00000014,
    AddressBook           = 0x00000015,
    Autocomplete          = 0x00000016,
    AutocompleteItem      = 0x00000017,
    AccessControl         = 0x00000018,
    AccessControlCollection=0x00000019,
	}

}
