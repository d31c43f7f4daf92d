/*
 * Central COM interface of a session: it holds the MAPI session object and the loaders and
 * managers for storages, folders, items, addresses, encryption and users, and creates restriction
 * managers, properties and other objects. A session comes either from CreateSession with a profile
 * name or from Initialize with an existing session object and version, and InitializeMAPI is
 * declared beside UninitializeMAPI. Further methods search folders, storages, address books and
 * accounts, map tags and named ids, and convert items to and from MSG and EML streams.
 */
namespace TordeLor.Component.Outlook.Native
{
	using Guid = System.Guid;

	using System;
	using System.Runtime.InteropServices;

	using IUnknown = System.Object;
	using IObject = System.Object;
	using IStream = System.Runtime.InteropServices.ComTypes.IStream;

	[Guid("F9D84B2E-D1FE-4788-BC1A-6F93F9034C2C"), ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	//================================================================
	// Class: IRJSessionManager
	//================================================================
	public interface IRJSessionManager : IRJPersistObject {

		/// <summary>
		/// The getter's result is marshaled as a bare IUnknown, not a VARIANT, so native callers
		/// receive the session pointer itself.
		/// </summary>
		IObject Session { [return: MarshalAs(UnmanagedType.IUnknown)] get; }

		RJFlags Flags { get; }

		OutlookVersion Version { get; }

		bool IsConnected { get; }

		IRJStorageLoader StorageLoader { get; }
		
		IRJFolderLoader FolderLoader { get; }
		
		IRJItemLoader ItemLoader { get; }

		IRJAddressLoader AddressLoader { get; }

		IRJCryptManager CryptManager { get; }

		IRJUserManager UserManager { get; }

		IRJProfile ProfileInfo { get; }

		string[] Profiles { get; }

		/// <summary>
		/// A settable int rather than a CultureInfo, so it crosses COM as a plain number.
		/// </summary>
		int CurrentUICulture { get; set; }

		string DefaultProfile { get; }

		string CurrentProfile { get; }

		IRJAccountCollection Accounts { get; }

		IRJAccount DefaultAccount { get; }

		IRJRestrictionManager CreateRestrictionManager();

		/// <summary>
		/// propertyValue has no MarshalAs, so it travels as a VARIANT, unlike the IUnknown
		/// parameters elsewhere in this interface.
		/// </summary>
		IRJProperty CreateProperty(uint propertyTag, object propertyValue);

		/// <summary>
		/// Each of these IUnknown results is marshaled as a bare interface pointer; the caller
		/// casts it to the interface it expects.
		/// </summary>
		[return: MarshalAs(UnmanagedType.IUnknown)]
		IUnknown CreateObject(OutlookObjectType objectType);
		
		[return: MarshalAs(UnmanagedType.IUnknown)]
		IUnknown OpenStorage(IRJStorageInfo info);

		[return: MarshalAs(UnmanagedType.IUnknown)]
		IUnknown OpenFolder(IRJFolderInfo info);

		[return: MarshalAs(UnmanagedType.IUnknown)]
		IUnknown OpenItem(uint openItemFlags, IRJItemInfo info);

		void InitializeMAPI();
		
		void UninitializeMAPI();

		void CreateSession(string profileName, RJFlags sessionFlags);

		void Initialize([MarshalAs(UnmanagedType.IUnknown)] IUnknown sessionValue, OutlookVersion sessionVersion, RJFlags sessionFlags);
		
		void InitializeLogger(string regKey, string regOptions, string appData, string logPrefix);

		void WriteLogger(int logLevel, string logString);
                
		IRJSessionManager Create(RJFlags sessionFlags);

		void CreateSecureMessage([MarshalAs(UnmanagedType.IUnknown)] IUnknown message, IRJUserInfo[] users, string profileName);
	
		/// <summary>
		/// The streams are the COM IStream from System.Runtime.InteropServices.ComTypes, so any
		/// implementation of that interface can be passed.
		/// </summary>
		void GetMsgFromItem(IRJItem msgItem, IStream msgStream, bool useUnicode, bool setSummary);

		void GetItemFromMsg(IRJItem msgItem, IStream msgStream);

		void ShowFolderAddressBook(IRJFolderInfo showFolderInfo, string showFolderName, bool showFolderFlag);

		IRJFolderInfo SearchFolder(IRJCheckItem checkItem);

		/// <summary>
		/// storageUniqueId is a ushort, the same type as IRJStorageInfo.UniqueId, and pathCount is
		/// passed beside the pathItems array.
		/// </summary>
		IRJFolderInfo SearchFolderByPath(IRJPathItem[] pathItems, ushort storageUniqueId, int pathCount);

		IRJStorageInfo SearchStorage(IRJCheckItem checkItem);

		IRJAddressBook SearchAddressBook(IRJCheckItem checkItem);

		IRJAccount SearchAccount(IRJCheckItem checkItem);
		
		/// <summary>
		/// The two SearchKnownTag overloads go opposite ways by signature: a uint tag in gives a
		/// string, while a folder plus a name give a uint tag.
		/// </summary>
		string SearchKnownTag(uint knownTag);

		uint SearchCreateTag(IRJFolderInfo parentFolderInfo, string knownName, bool createTag);

		uint SearchKnownTag(IRJFolderInfo parentFolderInfo, string knownName);

		/// <summary>
		/// SearchKnownNamedId pairs the same way: a Guid plus an int kind gives a string, and a
		/// Guid plus a string name gives an int.
		/// </summary>
		string SearchKnownNamedId(Guid knownGuid, int knownKind);

		int SearchKnownNamedId(Guid knownGuid, string knownName);

		OutlookItemType GetItemType(string itemClassName);

		OutlookFolderType GetFolderType(string folderClassName);

		ExchangeABInfoType GetABInfoType(byte[] infoBytes);

		bool IsGroupEntryId(byte[] infoBytes);

		IRJCategoryCollection RegistryCategories { get; set; }

		/// <summary>
		/// Returns the edited items as an array and reports cancellation through the isCanceled out
		/// parameter; editWindow is passed as an IntPtr.
		/// </summary>
		IRJCheckItem[] EditCheckedEmails(IRJCheckItem[] editItems, string editMode, string editCaption, string editEtryTitle, string editWellsTitle, IntPtr editWindow, out bool isCanceled);

		IRJAutocompleteItem CreateAutocompleteItemFromContact(IRJContact itemContact);

		IRJAutocompleteItem CreateAutocompleteItemFromAddress(IRJAddressInfo itemAddress);

		/// <summary>
		/// Both conversions return a bool and hand back the message date as an Int64 out parameter.
		/// </summary>
		bool ConvertEmlToMsg(IStream emlStream, IStream msgStream, bool setHeaders, bool setSummary, out Int64 messageDate);

		bool ConvertMsgToEml(IStream msgStream, IStream emlStream, bool setHeaders, out Int64 messageDate);

	}

}
