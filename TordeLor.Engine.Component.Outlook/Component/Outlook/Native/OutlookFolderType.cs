/*
 * Folder kinds for COM callers: negative values from -6 to -1 name groupings and top-level nodes
 * such as All, Unknown, Public and TopFolder, and 0 to 27 name concrete folders. With no Flags
 * attribute each is a single value; GetFolderType, GetSpecialFolder and GetSpecialFolderType in
 * the session and storage interfaces use it.
 */
namespace TordeLor.Component.Outlook.Native 
{	
	using System;
	using System.Runtime.InteropServices;

	[Guid("E1016636-9443-44F6-9915-3D17EBC32928"), ComVisible(true)]
	//================================================================
	// Class: OutlookFolderType
	//================================================================
	public enum OutlookFolderType {
		All           = -6,
		Unknown       = -5,
		Public        = -4,
		TopShared     = -3,
		TopSearch     = -2,
		TopFolder     = -1,
		/// <summary>
		/// Messages is zero, so default(OutlookFolderType) is Messages, not Unknown (-5).
		/// </summary>
		Messages      = 0,
		Inbox         = 1,
		Journal       = 2,
		Tasks         = 3,
		Notes         = 4,
		Outbox        = 5,
		Calendar      = 6,
		Contacts      = 7,
		Root          = 8,
		Storages      = 9,
		Sent          = 10,
		Deleted       = 11,
		Home          = 12,
		Drafts        = 13,
		Distlist      = 14,
		Search        = 15,
		RSS           = 16,
		Conflict      = 17,
		SyncIssues    = 18,
		LocalFailures = 19,
		ServerFailures= 20,
		Junk          = 21,
		AddressBook   = 22,
		Account       = 23,
		Shared        = 24,
		GlobalAddressList = 25,
		PersonalAddressBook = 26,
	  DefaultAddressBook = 27,
	}
}
