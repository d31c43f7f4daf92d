using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Enumerator that specifies Outlook folders.
	/// </summary>
	[Guid("E1016636-9443-44F6-9915-3D17EBC32928")]
	public enum OutlookFolderType
	{
		/// <summary>
		/// The Junk E-Mail folder.
		/// </summary>
		Junk = 21,
		/// <summary>
		/// The Server Failures folder for storing synchronization failures reported by server.
		/// </summary>
		ServerFailures = 20,
		/// <summary>
		/// The Local Failures folder for storing local synchronization failures.
		/// </summary>
		LocalFailures = 19,
		/// <summary>
		/// The Sync Issues parent folder, provided by Microsoft Exchange Server 2007. 
		/// This folder has Conflicts, Local Failures, and Server Failures as child folders.
		/// </summary>
		SyncIssues = 18,
		/// <summary>
		/// The Conflicts folder for storing unresolved synchronization conflicts, 
		/// as provided by Microsoft Exchange Server 2007.
		/// </summary>
		Conflict = 17,
		/// <summary>
		/// The default location for Really Simple Syndication (RSS) items. 
		/// By default, one appears in your Folders tree, under the Outlook Items directory. 
		/// RSS items that you download on your computer appear in this folder, 
		/// or any other folder or subfolder that you specify. 
		/// You can move the folder to other locations in your Folders tree.
		/// </summary>
		RSS = 16,
		/// <summary>
		/// The folder specified by Outlook to store search results.
		/// </summary>
		Search = 15,
		/// <summary>
		/// Desired folder is used as distribution list.
		/// </summary>
		Distlist = 14,
		/// <summary>
		/// Default Drafts folder.
		/// </summary>
		Drafts = 13,
		/// <summary>
		/// Default Home folder.
		/// </summary>
		Home = 12,
		/// <summary>
		/// Default Deleted items folder.
		/// </summary>
		Deleted = 11,
		/// <summary>
		/// Default Sent items folder.
		/// </summary>
		Sent = 10,
		/// <summary>
		/// Top storage folder.
		/// </summary>
		Storages = 9,
		/// <summary>
		/// Default Contacts folder.
		/// </summary>
		Contacts = 7,
		/// <summary>
		/// Default Outbox folder.
		/// </summary>
		Outbox = 5,
		/// <summary>
		/// Default Notes folder.
		/// </summary>
		Notes = 4,
		/// <summary>
		/// Default Tasks folder.
		/// </summary>
		Tasks = 3,
		/// <summary>
		/// Default Journal folder.
		/// </summary>
		Journal = 2,
		/// <summary>
		/// Default Inbox folder.
		/// </summary>
		Inbox = 1,
		/// <summary>
		/// Inside application folder.
		/// </summary>
		Simple = 0,
		/// <summary>
		/// Default Top folder.
		/// </summary>
		TopFolder = -1,
		/// <summary>
		/// Default public folder inside Exchange storage.
		/// </summary>
		PublicFolders = -2,
		/// <summary>
		/// Root storage folder.
		/// </summary>
		Root = 8,
		/// <summary>
		/// Default Calendar folder.
		/// </summary>
		Calendar = 6,
		/// <summary>
		/// Folder type is unknown.
		/// </summary>
		Unknown = -3,
		/// <summary>
		/// Names the other copy of this enum and the special-folder table use; the ones that
		/// mean a kind above share its value.
		/// </summary>
		Messages = Simple,
		SentItems = Sent,
		DeletedItems = Deleted,
		All = -6,
		Public = -4,
		TopShared = -7,
		TopSearch = -8,
		AddressBook = 22,
		Account = 23,
		Shared = 24,
		GlobalAddressList = 25,
		PersonalAddressBook = 26,
		DefaultAddressBook = 27,
		SimpleBcm = 28,
		Appointments = 29,
		MyContacts = 30,
		PeopleICollaborateWith = 31,
		AllContacts = 32,
		FavouriteContacts = 33,
		Recycle = 34,
		Archive = 35,
		AccountsBcm = 36,
		CmliststagemembersBcm = 37,
		CmlistdomainmembersBcm = 38,
		CmlistdomainstagemembersBcm = 39,
		ContactsBcm = 40,
		NotesBcm = 41,
		PhoneLogsBcm = 42,
		OpportunitiesBcm = 43,
		ProjectsBcm = 44,
		ProjectTasksBcm = 45,
		Campaigns = 46,
		Cmlists = 47,
		AccountGroups = 48,
		AccountGroup = 49,
		IpmSubtree = 50,
		Finder = 51,
		// The public forms folders of the Outlook component (TordeLor.Engine.Component.Outlook), which TordeLor.Component.Outlook.Native has no number for.
		PublicForms = 52,
		PublicFormsRegistry = 53,
		PublicFormsTemplateRegistry = 54,
	}
}
