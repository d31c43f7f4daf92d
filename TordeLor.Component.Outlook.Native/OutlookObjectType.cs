using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Specific type of object detected in Outlook session.
	/// </summary>
	[Guid("80C80A83-A21A-4E90-B1C3-432B2E8D0376")]
	public enum OutlookObjectType
	{
		/// <summary>
		/// ItemInfo object type.
		/// </summary>
		ItemInfo = 13,
		/// <summary>
		/// MimeHeader object type.
		/// </summary>
		Header = 11,
		/// <summary>
		/// Msg object type.
		/// </summary>
		Message = 2,
		/// <summary>
		/// Object type is MAPI object or undetected.
		/// </summary>
		Item = 1,
		/// <summary>
		/// Account object type.
		/// </summary>
		AccountInfo = 21,
		/// <summary>
		/// RestrictionItem object type.
		/// </summary>
		RestrictionItem = 20,
		/// <summary>
		/// Restriction object type.
		/// </summary>
		Restriction = 19,
		/// <summary>
		/// Category object type.
		/// </summary>
		Category = 18,
		/// <summary>
		/// CheckAddress object type.
		/// </summary>
		CheckAddress = 17,
		/// <summary>
		/// CheckItem object type.
		/// </summary>
		CheckItem = 15,
		/// <summary>
		/// StoreInfo object type.
		/// </summary>
		StorageInfo = 14,
		/// <summary>
		/// FolderInfo object type.
		/// </summary>
		FolderInfo = 12,
		/// <summary>
		/// MsgAttachment object type.
		/// </summary>
		Attachment = 10,
		/// <summary>
		/// NoteItem object type.
		/// </summary>
		Note = 8,
		/// <summary>
		/// PostItem object type.
		/// </summary>
		Post = 7,
		/// <summary>
		/// JournalItem object type.
		/// </summary>
		Journal = 6,
		/// <summary>
		/// TaskItem object type.
		/// </summary>
		Task = 5,
		/// <summary>
		/// ContactItem object type.
		/// </summary>
		Contact = 4,
		/// <summary>
		/// AppointmentItem object type.
		/// </summary>
		Appointment = 3,
		/// <summary>
		/// Object type is unknown or folder item is empty.
		/// </summary>
		None = 0,
		/// <summary>
		/// AddressItem object type.
		/// </summary>
		Address = 9,
		/// <summary>
		/// Native add-in's autocomplete list (the later version's number).
		/// </summary>
		Autocomplete = 22,
		/// <summary>
		/// Native add-in's autocomplete entry (the later version's number).
		/// </summary>
		AutocompleteItem = 23,
		/// <summary>
		/// Native add-in's folder permission (the later version's number).
		/// </summary>
		AccessControl = 24,
		/// <summary>
		/// Native add-in's folder permission list (the later version's number).
		/// </summary>
		AccessControlCollection = 25,
		/// <summary>
		/// Native add-in's address book (the later version's 21 is AccountInfo here).
		/// </summary>
		AddressBook = 26,
	}
}
