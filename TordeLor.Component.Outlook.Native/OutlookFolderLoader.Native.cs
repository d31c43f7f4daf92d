/*
 * The MAPI half of OutlookFolderLoader. It reads the session's message stores table into the
 * storage cache, and for each store its special folders (top of the folder tree, Inbox, Sent
 * Items, Calendar...) named by the store's and root folder's entry-id properties. Folder infos are
 * built from hierarchy table rows (or, for a bare entry id, from the opened folder and its parent
 * chain) and cached by id, entry hash and both path hashes. Opened stores and folders are kept in
 * small caches of native interfaces. It also creates, deletes and empties folders, copies and
 * moves items, counts items and their sizes, adds a PST store to the profile or removes one, and
 * reads and writes the categories and nickname cache that a store keeps in hidden messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
	public partial class OutlookFolderLoader
	{
		const uint PR_ENTRYID = 0x0FFF0102;
		const uint PR_PARENT_ENTRYID = 0x0E090102;
		const uint PR_STORE_ENTRYID = 0x0FFB0102;
		const uint PR_DISPLAY_NAME = 0x3001001F;
		const uint PR_CONTAINER_CLASS = 0x3613001F;
		const uint PR_SUBFOLDERS = 0x360A000B;
		const uint PR_FOLDER_TYPE = 0x36010003;
		const uint PR_CONTENT_COUNT = 0x36020003;
		const uint PR_MESSAGE_SIZE = 0x0E080003;
		const uint PR_MESSAGE_CLASS = 0x001A001F;
		const uint PR_DEFAULT_STORE = 0x3400000B;
		const uint PR_RECORD_KEY = 0x0FF90102;
		const uint PR_SERVICE_UID = 0x3D0C0102;
		const uint PR_STORE_SUPPORT_MASK = 0x340D0003;
		const uint PR_IPM_SUBTREE_ENTRYID = 0x35E00102;
		const uint PR_IPM_OUTBOX_ENTRYID = 0x35E20102;
		const uint PR_IPM_WASTEBASKET_ENTRYID = 0x35E30102;
		const uint PR_IPM_SENTMAIL_ENTRYID = 0x35E40102;
		const uint PR_FINDER_ENTRYID = 0x35E70102;
		const uint PR_IPM_APPOINTMENT_ENTRYID = 0x36D00102;
		const uint PR_IPM_CONTACT_ENTRYID = 0x36D10102;
		const uint PR_IPM_JOURNAL_ENTRYID = 0x36D20102;
		const uint PR_IPM_NOTE_ENTRYID = 0x36D30102;
		const uint PR_IPM_TASK_ENTRYID = 0x36D40102;
		const uint PR_IPM_DRAFTS_ENTRYID = 0x36D70102;
		const uint PR_ROAMING_XMLSTREAM = 0x7C080102;
		const uint PR_ROAMING_BINARYSTREAM = 0x7C090102;
		const uint FOLDER_ROOT = 0;
		const uint FOLDER_GENERIC = 1;
		const uint OPEN_IF_EXISTS = 0x00000001;
		const uint MAPI_ASSOCIATED = 0x00000040;
		const uint MAPI_BEST_ACCESS = 0x00000010;
		const uint MAPI_MODIFY = 0x00000001;
		const uint MDB_WRITE = 0x00000004;
		const uint MDB_NO_DIALOG = 0x00000001;
		const uint DEL_MESSAGES = 0x00000008;
		const uint DEL_FOLDERS = 0x00000004;
		const uint FOLDER_MOVE = 0x00000001;
		const uint MESSAGE_MOVE = 0x00000001;
		const uint RES_PROPERTY = 4;
		const uint RELOP_EQ = 4;
		const string CategoryListClass = "IPM.Configuration.CategoryList";
		const string AutocompleteClass = "IPM.Configuration.Autocomplete";

		static readonly uint[] StoreColumns = { PR_ENTRYID, PR_DISPLAY_NAME, PR_DEFAULT_STORE, PR_RECORD_KEY, PR_SERVICE_UID, PR_STORE_SUPPORT_MASK };
		static readonly uint[] FolderColumns = { PR_ENTRYID, PR_DISPLAY_NAME, PR_CONTAINER_CLASS, PR_SUBFOLDERS, PR_FOLDER_TYPE, PR_PARENT_ENTRYID, PR_STORE_ENTRYID };
		static readonly uint[] StoreSpecialTags = { PR_IPM_OUTBOX_ENTRYID, PR_IPM_WASTEBASKET_ENTRYID, PR_IPM_SENTMAIL_ENTRYID, PR_FINDER_ENTRYID };
		static readonly OutlookFolderType[] StoreSpecialTypes = { OutlookFolderType.Outbox, OutlookFolderType.Deleted, OutlookFolderType.Sent, OutlookFolderType.Search };
		static readonly uint[] RootSpecialTags = { PR_IPM_APPOINTMENT_ENTRYID, PR_IPM_CONTACT_ENTRYID, PR_IPM_JOURNAL_ENTRYID, PR_IPM_NOTE_ENTRYID, PR_IPM_TASK_ENTRYID, PR_IPM_DRAFTS_ENTRYID };
		static readonly OutlookFolderType[] RootSpecialTypes = { OutlookFolderType.Calendar, OutlookFolderType.Contacts, OutlookFolderType.Journal, OutlookFolderType.Notes, OutlookFolderType.Tasks, OutlookFolderType.Drafts };

		/// <summary>
		/// The storage and folder caches are shared by the loaders of one profile; the native
		/// caches of opened stores and folders are this loader's own.
		/// </summary>
		public unsafe OutlookFolderLoader(OutlookLogon logon)
		{
			_Logon = logon;
			_ItemLoader = (OutlookItemLoader)logon.ItemLoader;
			_nativeSession = new MapiSessionWrapper();
			_nativeSession.Attach(logon.NativeSession);
			string profile = logon.CurrentProfile ?? string.Empty;
			_storages = OutlookLoaderStorage<OutlookStorageInfo>.GetLoader(profile);
			_folders = OutlookLoaderStorage<OutlookFolderInfo>.GetLoader(profile);
			_unsavedItems = new Dictionary<uint, List<OutlookItem>>();
			_openStorages = new StoreCache(8);
			_openFolders = new FolderCache(32);
			_ReloadStorages = true;
		}

		~OutlookFolderLoader()
		{
			Dispose(false);
		}

		public virtual IOutlookStorageInfo DefaultStorage
		{
			get
			{
				LoadAllStorages(false);
				IOutlookStorageInfo first = null;
				foreach (OutlookStorageInfo storage in _storages.Items.Values)
				{
					if (storage.IsDefault)
					{
						return storage;
					}
					if (first == null || storage.Id < first.Id)
					{
						first = storage;
					}
				}
				return first;
			}
		}

		#region STORAGES

		/// <summary>
		/// Reads the message stores table into the storage cache when the cache is empty, a
		/// reload was asked for, or forceValidate is set; then also drops storages the profile no
		/// longer has. Storages with the same name get increasing unique ids (0, 1, ...).
		/// </summary>
		internal unsafe void LoadAllStorages(bool forceValidate)
		{
			lock (_storages.RootLock)
			{
				if (!_ReloadStorages && !forceValidate && !_storages.IsEmpty)
				{
					return;
				}
				_ReloadStorages = false;
				IMAPITable* table = null;
				_SRowSet* rows = null;
				int hr = _nativeSession.interface_ptr->GetMsgStoresTable(0, &table);
				if (hr >= 0)
				{
					hr = Mapi32.HrQueryAllRows(table, StoreColumns, null, 0, &rows);
				}
				if (table != null)
				{
					table->Release();
				}
				if (hr < 0)
				{
					DebugWriter.COMException(string.Format("{0}: failed: query storages", DebugWriter.GetPrefix(35)), hr);
				}
				List<uint> seen = new List<uint>();
				try
				{
					for (int i = 0; i < rows->cRows; i++)
					{
						_SPropValue* props = rows->Row(i)->lpProps;
						byte[] entryId = OutlookProfile.PropBinary(props, 0);
						if (entryId == null)
						{
							continue;
						}
						OutlookStorageInfo storage = _storages.GetItemByEntryHash(Crc64.Compute(entryId));
						if (storage == null)
						{
							string name = OutlookProfile.PropString(props, 1) ?? string.Empty;
							storage = new OutlookStorageInfo();
							storage.InitializeStorage(name);
							storage.UniqueId = (ushort)GetStoragesByNameCached(name).Count;
							storage.EntryId = entryId;
							storage.RecordKey = OutlookProfile.PropBinary(props, 3);
							storage.ServiceEntryId = OutlookProfile.PropBinary(props, 4);
							_storages.Add(storage, storage.EntryHash, 0, storage.PathHash, storage.DisplayPathHash);
							if (storage.RecordKey != null)
							{
								_storages.UpdateRecordHash(storage, storage.RecordKeyHash);
							}
						}
						storage._IsDefault = props[2].ulPropTag == PR_DEFAULT_STORE && props[2].Value.b != 0;
						storage._SupportMask = props[5].ulPropTag == PR_STORE_SUPPORT_MASK ? props[5].Value.l : 0;
						seen.Add(storage.Id);
					}
				}
				finally
				{
					Mapi32.FreeProws(rows);
				}
				if (forceValidate)
				{
					foreach (OutlookStorageInfo storage in new List<OutlookStorageInfo>(_storages.Items.Values))
					{
						if (!seen.Contains(storage.Id))
						{
							RemoveStorageInfo(storage);
						}
					}
				}
			}
		}

		List<OutlookStorageInfo> GetStoragesByNameCached(string name)
		{
			List<OutlookStorageInfo> result = new List<OutlookStorageInfo>();
			foreach (OutlookStorageInfo storage in _storages.Items.Values)
			{
				if (string.Compare(storage.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
				{
					result.Add(storage);
				}
			}
			result.Sort((a, b) => a.UniqueId.CompareTo(b.UniqueId));
			return result;
		}

		/// <summary>
		/// Opens a storage through the cache of opened stores; the pointer stays owned by the cache.
		/// </summary>
		internal unsafe void OpenStorage(IOutlookStorageInfo storage, IMsgStore** ppStore)
		{
			StoreCacheEntry entry = _openStorages.GetItemById(storage.Id);
			if (entry.Id != storage.Id)
			{
				IMsgStore* store = null;
				int hr = _nativeSession.interface_ptr->OpenMsgStore(0, storage.EntryId, MDB_WRITE | MDB_NO_DIALOG | MAPI_BEST_ACCESS, &store);
				if (hr < 0)
				{
					DebugWriter.COMException(string.Format("{0}: failed: open storage [{1}]", DebugWriter.GetPrefix(46), storage.Name), hr);
				}
				entry.Attach(store, storage);
				store->Release();
			}
			*ppStore = entry.Item.interface_ptr;
		}

		/// <summary>
		/// Resolves the storage's special folders once: the top of its folder tree first, then the
		/// Inbox, the folders the store names and those its root folder names.
		/// </summary>
		internal unsafe void ValidateStorageLoad(IOutlookStorageInfo storage)
		{
			if (storage == null || storage.IsLoaded)
			{
				return;
			}
			lock (storage)
			{
				if (storage.IsLoaded)
				{
					return;
				}
				IMsgStore* store = null;
				OpenStorage(storage, &store);
				byte[] topEntry = null;
				int hr = Module1.GetBinaryProp((IMAPIProp*)store, PR_IPM_SUBTREE_ENTRYID, ref topEntry);
				if (hr < 0)
				{
					DebugWriter.COMException(string.Format("{0}: failed: top folder of [{1}]", DebugWriter.GetPrefix(36), storage.Name), hr);
				}
				CreateFolderInfo(topEntry, OutlookFolderType.TopFolder, (OutlookStorageInfo)storage);

				byte[] inboxEntry;
				if (store->GetReceiveFolder("IPM.Note", 0, out inboxEntry) >= 0)
				{
					CreateFolderInfo(inboxEntry, OutlookFolderType.Inbox, (OutlookStorageInfo)storage);
				}
				for (int i = 0; i < StoreSpecialTags.Length; i++)
				{
					byte[] entry = null;
					if (Module1.GetBinaryProp((IMAPIProp*)store, StoreSpecialTags[i], ref entry) >= 0)
					{
						CreateFolderInfo(entry, StoreSpecialTypes[i], (OutlookStorageInfo)storage);
					}
				}
				IMAPIFolder* root = null;
				uint type;
				if (store->OpenEntry(null, MAPI_BEST_ACCESS, &type, (IUnknown**)&root) >= 0)
				{
					for (int i = 0; i < RootSpecialTags.Length; i++)
					{
						byte[] entry = null;
						if (Module1.GetBinaryProp((IMAPIProp*)root, RootSpecialTags[i], ref entry) >= 0)
						{
							CreateFolderInfo(entry, RootSpecialTypes[i], (OutlookStorageInfo)storage);
						}
					}
					root->Release();
				}
				storage.IsLoaded = true;
			}
		}

		public virtual IOutlookStorageInfo GetStorageFromPath(IList path)
		{
			if (path == null || path.Count == 0)
			{
				return null;
			}
			return GetStorageByName((string)path[0], 0, 1);
		}

		public virtual IOutlookStorageInfo GetStorageFromFullPath(IList path)
		{
			if (path == null || path.Count == 0)
			{
				return null;
			}
			IOutlookPathItem item = (IOutlookPathItem)path[0];
			return GetStorageByName(item.DisplayName ?? item.PathName, item.UniqueId, 1);
		}

		/// <summary>
		/// A storage of that name and unique id; when none is cached, the stores table is read
		/// again up to retry times.
		/// </summary>
		public virtual IOutlookStorageInfo GetStorageByName(string name, ushort uniqueId, int retry)
		{
			LoadAllStorages(false);
			do
			{
				foreach (OutlookStorageInfo storage in GetStoragesByNameCached(name))
				{
					if (storage.UniqueId == uniqueId)
					{
						return storage;
					}
				}
				if (retry-- <= 0)
				{
					break;
				}
				LoadAllStorages(true);
			}
			while (true);
			return null;
		}

		/// <summary>
		/// All storages of that name; a unique id other than 0 keeps only the one it names.
		/// </summary>
		public virtual List<IOutlookStorageInfo> GetStoragesByName(string name, ushort uniqueId)
		{
			LoadAllStorages(false);
			List<IOutlookStorageInfo> result = new List<IOutlookStorageInfo>();
			foreach (OutlookStorageInfo storage in GetStoragesByNameCached(name))
			{
				if (uniqueId == 0 || storage.UniqueId == uniqueId)
				{
					result.Add(storage);
				}
			}
			return result;
		}

		public virtual IOutlookStorageInfo CreateStorageInfo(byte[] storageId)
		{
			if (storageId == null)
			{
				return null;
			}
			LoadAllStorages(false);
			ulong hash = Crc64.Compute(storageId);
			OutlookStorageInfo storage = _storages.GetItemByEntryHash(hash);
			if (storage == null)
			{
				LoadAllStorages(true);
				storage = _storages.GetItemByEntryHash(hash);
			}
			return storage;
		}

		/// <summary>
		/// The storage a check item names by its first path element; one saved for a storage that
		/// is gone is found by its entry id.
		/// </summary>
		public virtual IOutlookStorageInfo GetStorageFromCheck(IOutlookCheckItem item)
		{
			if (item == null)
			{
				Marshal.ThrowExceptionForHR(unchecked((int)0x80004005));
			}
			IOutlookStorageInfo storage = null;
			if (item.FullPath.Count > 0)
			{
				storage = GetStorageFromFullPath(item.FullPath);
			}
			if (storage == null && item.EntryId != null && item.FullPath.Count <= 1)
			{
				storage = CreateStorageInfo(item.EntryId);
			}
			if (storage == null)
			{
				DebugWriter.WriteDebug("{0}: storage not found", DebugWriter.GetPrefix(32));
			}
			return storage;
		}

		public virtual IOutlookStorageInfo GetStorageFromServiceHash(ulong hash)
		{
			LoadAllStorages(false);
			foreach (OutlookStorageInfo storage in _storages.Items.Values)
			{
				if (storage.ServiceEntryHash == hash)
				{
					return storage;
				}
			}
			return null;
		}

		/// <summary>
		/// Opens the PST file as a second storage of the profile: a service already using the file
		/// is taken, else a PST service is added for it (the file is made if it does not exist).
		/// </summary>
		public virtual IOutlookStorageInfo CreateOpenStorageInfo(string name, string path, string password, [MarshalAs(UnmanagedType.U1)] bool unicode)
		{
			IOutlookProfile profile = CurrentProfile;
			IOutlookService service = profile.SearchPstFile(path);
			if (service == null)
			{
				service = profile.CreatePstFile(name, password, path);
			}
			if (service == null)
			{
				DebugWriter.WriteDebug("{0}: failed: [{1}]", DebugWriter.GetPrefix(62), path);
				return null;
			}
			_CurrentProfile = null;
			LoadAllStorages(true);
			return GetStorageFromService(service.ServiceUid);
		}

		/// <summary>
		/// Takes the storage's service out of the profile and forgets the storage; returns the
		/// storage's file name.
		/// </summary>
		public virtual string RemoveStorage(IOutlookStorageInfo storage)
		{
			string filename = GetStorageFilename(storage);
			IOutlookProfile profile = CurrentProfile;
			foreach (IOutlookService service in profile.Services)
			{
				if (service.SearchProvider(storage.EntryHash) != null)
				{
					profile.RemoveService(service);
					break;
				}
			}
			_CurrentProfile = null;
			_openStorages.Close();
			_openFolders.Close();
			if (_storages.Items.ContainsKey(storage.Id))
			{
				RemoveStorageInfo(storage);
			}
			return filename;
		}

		/// <summary>
		/// Records whether the storage works online; only cached Exchange stores know both modes.
		/// </summary>
		public virtual void SetStorageOnlineMode(IOutlookStorageInfo storage, [MarshalAs(UnmanagedType.U1)] bool onlineMode)
		{
			if (storage != null)
			{
				storage.IsOnlineMode = onlineMode || !GetCachedModeFlag(storage);
			}
		}

		#endregion

		#region FOLDERS

		/// <summary>
		/// The folder with this entry id, from the cache or built from the opened folder; its
		/// parents up to the top of the folder tree are built on the way. A store's root folder
		/// gives null.
		/// </summary>
		public virtual IOutlookFolderInfo CreateFolderInfo(byte[] folderId)
		{
			return CreateFolderInfo(folderId, OutlookFolderType.Unknown, null);
		}

		unsafe OutlookFolderInfo CreateFolderInfo(byte[] folderId, OutlookFolderType specialType, OutlookStorageInfo storage)
		{
			if (folderId == null || folderId.Length == 0)
			{
				return null;
			}
			OutlookFolderInfo cached = _folders.GetItemByEntryHash(Crc64.Compute(folderId));
			if (cached != null)
			{
				if (specialType != OutlookFolderType.Unknown && cached.FolderType != specialType)
				{
					cached.FolderType = specialType;
					ReindexFolderPath(cached);
				}
				if (specialType != OutlookFolderType.Unknown)
				{
					((IOutlookStorageInfo)_storages.GetItemById(cached.Store)).UpdateSpecialFolderId(cached);
				}
				return cached;
			}

			IMAPIFolder* folder = null;
			uint objectType;
			int hr = _nativeSession.interface_ptr->OpenEntry(folderId, MAPI_BEST_ACCESS, &objectType, (IUnknown**)&folder);
			if (hr < 0)
			{
				DebugWriter.WriteDebug("{0}: failed: open folder with code: [0x{1:X8}]", DebugWriter.GetPrefix(51), hr);
				return null;
			}
			_SPropValue* props = null;
			try
			{
				uint count;
				((IMAPIProp*)folder)->GetProps(FolderColumns, 0, &count, &props);
				if (props[4].ulPropTag == PR_FOLDER_TYPE && (uint)props[4].Value.l == FOLDER_ROOT)
				{
					return null;
				}
				if (storage == null)
				{
					storage = (OutlookStorageInfo)CreateStorageInfo(OutlookProfile.PropBinary(props, 6));
					if (storage == null)
					{
						return null;
					}
				}
				OutlookFolderInfo parent = null;
				if (specialType != OutlookFolderType.TopFolder)
				{
					parent = CreateFolderInfo(OutlookProfile.PropBinary(props, 5), OutlookFolderType.Unknown, storage);
				}
				return AddFolderInfo(props, parent, storage, specialType);
			}
			finally
			{
				Mapi32.MAPIFreeBuffer(props);
				folder->Release();
			}
		}

		/// <summary>
		/// Builds a folder from one row of FolderColumns and registers it under its id, entry hash
		/// and path hashes; a folder already cached by entry hash is returned as it is.
		/// </summary>
		unsafe OutlookFolderInfo AddFolderInfo(_SPropValue* props, OutlookFolderInfo parent, OutlookStorageInfo storage, OutlookFolderType specialType)
		{
			byte[] entryId = OutlookProfile.PropBinary(props, 0);
			lock (_folders.RootLock)
			{
				OutlookFolderInfo folder = _folders.GetItemByEntryHash(Crc64.Compute(entryId));
				if (folder != null)
				{
					return folder;
				}
				folder = new OutlookFolderInfo(OutlookProfile.PropString(props, 1) ?? string.Empty);
				folder.EntryId = entryId;
				folder._Store = storage.Id;
				folder.HasChildren = props[3].ulPropTag == PR_SUBFOLDERS && props[3].Value.b != 0;
				folder.ParentFolder = parent != null ? parent.Id : uint.MaxValue;
				folder._SystemFolder = specialType != OutlookFolderType.Unknown;
				folder.FolderType = specialType;
				UpdateFolderType(folder, OutlookProfile.PropString(props, 2));
				OutlookItemType itemType = OutlookItemType.Unknown;
				if (folder.ItemType == OutlookItemType.Unknown)
				{
					folder.ItemType = OutlookFolderInfo.GetItemType(OutlookProfile.PropString(props, 2) ?? "IPF.Note", ref itemType) ? itemType : OutlookItemType.Message;
				}
				if (folder.FolderType == OutlookFolderType.Unknown)
				{
					folder.FolderType = OutlookFolderType.Simple;
				}
				_folders.Add(folder, folder.EntryHash, 0, 0, 0);
				if (parent != null)
				{
					UpdateFolderPath(parent, folder);
				}
				else
				{
					ReindexFolderPath(folder);
				}
				if (specialType != OutlookFolderType.Unknown)
				{
					storage.UpdateSpecialFolderId(folder);
				}
				return folder;
			}
		}

		/// <summary>
		/// Puts the storage's path in front of a folder with no cached parent (the top of the tree)
		/// and indexes it under its path hashes.
		/// </summary>
		void ReindexFolderPath(OutlookFolderInfo folder)
		{
			if (folder.ParentFolder != uint.MaxValue && _folders.Items.ContainsKey(folder.ParentFolder))
			{
				UpdateFolderPath(_folders.GetItemById(folder.ParentFolder), folder);
				return;
			}
			string pathName = folder.PathName, displayName = folder.Name;
			OutlookFolderType folderType = folder.FolderType;
			OutlookItemType itemType = folder.ItemType;
			folder.AppendPath(_storages.GetItemById(folder.Store).FullPath);
			folder.AppendPath(pathName, displayName, folderType, itemType, 0);
			_folders.UpdatePathHash(folder, folder.PathHash);
			_folders.UpdatePathHash(folder, folder.DisplayPathHash);
		}

		/// <summary>
		/// Opens a folder through the cache of opened folders; the pointer stays owned by the cache.
		/// </summary>
		internal unsafe IOutlookFolderInfo OpenFolder(IOutlookFolderInfo folder, IMAPIFolder** ppFolder)
		{
			if (folder == null)
			{
				*ppFolder = null;
				return null;
			}
			FolderCacheEntry entry = _openFolders.GetItemById(folder.Id);
			if (entry.Id != folder.Id)
			{
				IMsgStore* store = null;
				OpenStorage(_storages.GetItemById(folder.Store), &store);
				IMAPIFolder* opened = null;
				uint objectType;
				int hr = store->OpenEntry(folder.EntryId, MAPI_BEST_ACCESS | MAPI_MODIFY, &objectType, (IUnknown**)&opened);
				if (hr < 0)
				{
					DebugWriter.COMException(string.Format("{0}: failed: open folder [{1}]", DebugWriter.GetPrefix(49), folder.Name), hr);
				}
				entry.Attach(opened, folder);
				opened->Release();
			}
			*ppFolder = entry.Item.interface_ptr;
			return folder;
		}

		/// <summary>
		/// The top of the storage's folder tree or one of its special folders; null when the store
		/// has no folder of that kind.
		/// </summary>
		public virtual IOutlookFolderInfo GetSpecialFolder(IOutlookStorageInfo storage, OutlookFolderType folderType)
		{
			if (storage == null)
			{
				return null;
			}
			ValidateStorageLoad(storage);
			uint id = storage.GetSpecialFolderId(folderType);
			if (id != uint.MaxValue && _folders.Items.ContainsKey(id))
			{
				return _folders.GetItemById(id);
			}
			return null;
		}

		public virtual IOutlookFolderCollection GetRootFolders(IOutlookStorageInfo store)
		{
			IOutlookFolderInfo top = GetSpecialFolder(store, OutlookFolderType.TopFolder);
			return top == null ? new OutlookFolderCollection() : GetSubFolders(top);
		}

		/// <summary>
		/// Reads the folder's hierarchy table once into its Subfolders; a deleted or unknown folder
		/// gives an empty list.
		/// </summary>
		public virtual unsafe IOutlookFolderCollection GetSubFolders(IOutlookFolderInfo folder)
		{
			if (folder == null || folder.IsDeleted || !ValidateFolder(folder))
			{
				return new OutlookFolderCollection();
			}
			OutlookFolderInfo parent = (OutlookFolderInfo)folder;
			lock (parent._subfoldersLock)
			{
				// A list read empty is read again once the folder is known to have children
				// (a folder created or copied into it was reported).
				if (parent.Subfolders.IsLoaded && (parent.Subfolders.Count > 0 || !parent.HasChildren))
				{
					return parent.Subfolders;
				}
				IMAPIFolder* native = null;
				OpenFolder(parent, &native);
				IMAPITable* table = null;
				_SRowSet* rows = null;
				int hr = native->GetHierarchyTable(0, &table);
				if (hr >= 0)
				{
					hr = Mapi32.HrQueryAllRows(table, FolderColumns, null, 0, &rows);
				}
				if (table != null)
				{
					table->Release();
				}
				if (hr < 0)
				{
					DebugWriter.COMException(string.Format("{0}: failed: [{1}]", DebugWriter.GetPrefix(40), parent.Name), hr);
				}
				try
				{
					OutlookStorageInfo storage = _storages.GetItemById(parent.Store);
					for (int i = 0; i < rows->cRows; i++)
					{
						OutlookFolderInfo child = AddFolderInfo(rows->Row(i)->lpProps, parent, storage, OutlookFolderType.Unknown);
						parent.Subfolders.Remove(child);
						parent.Subfolders.Add(child);
					}
					parent.HasChildren = rows->cRows > 0;
					parent.Subfolders.IsLoaded = true;
				}
				finally
				{
					Mapi32.FreeProws(rows);
				}
				return parent.Subfolders;
			}
		}

		public virtual IOutlookFolderInfo GetParentFolder(IOutlookFolderInfo info)
		{
			if (info == null || info.ParentFolder == uint.MaxValue || !_folders.Items.ContainsKey(info.ParentFolder))
			{
				return null;
			}
			return _folders.GetItemById(info.ParentFolder);
		}

		/// <summary>
		/// The subfolder of that name, created (with the item type's folder class) when it is
		/// missing and create is set.
		/// </summary>
		unsafe IOutlookFolderInfo CreateOpenFolderInfo(IOutlookFolderInfo parent, string name, OutlookItemType type, [MarshalAs(UnmanagedType.U1)] bool create)
		{
			if (parent == null || string.IsNullOrEmpty(name))
			{
				return null;
			}
			IOutlookFolderInfo folder = SearchSubfolder(parent, name);
			if (folder != null || !create)
			{
				return folder;
			}
			IMAPIFolder* native = null;
			OpenFolder(parent, &native);
			IMAPIFolder* created = null;
			_CreateSubfolder = true;
			try
			{
				int hr = native->CreateFolder(FOLDER_GENERIC, name, null, OPEN_IF_EXISTS, &created);
				if (hr < 0)
				{
					DebugWriter.COMException(string.Format("{0}: failed: create folder [{1}]", DebugWriter.GetPrefix(52), name), hr);
				}
				SetNativeFolderType(created, type == OutlookItemType.Unknown ? parent.ItemType : type);
				byte[] entryId = null;
				Module1.GetBinaryProp((IMAPIProp*)created, PR_ENTRYID, ref entryId);
				created->Release();
				OutlookFolderInfo result = CreateFolderInfo(entryId, OutlookFolderType.Unknown, _storages.GetItemById(parent.Store));
				OutlookFolderInfo owner = (OutlookFolderInfo)parent;
				lock (owner._subfoldersLock)
				{
					owner.Subfolders.Remove(result);
					owner.Subfolders.Add(result);
					owner.HasChildren = true;
				}
				return result;
			}
			finally
			{
				_CreateSubfolder = false;
			}
		}

		/// <summary>
		/// Without permanent the folder goes to the storage's Deleted Items (one already there is
		/// deleted for good); the cache follows.
		/// </summary>
		public virtual unsafe void DeleteFolder(IOutlookFolderInfo folder, [MarshalAs(UnmanagedType.U1)] bool permanent)
		{
			ValidateFolderArgument(folder);
			IOutlookFolderInfo parent = GetParentFolder(folder);
			if (parent == null)
			{
				throw new Exception("Cannot delete a top folder");
			}
			IOutlookFolderInfo deleted = GetSpecialFolder(_storages.GetItemById(folder.Store), OutlookFolderType.Deleted);
			bool move = !permanent && deleted != null && !IsSubfolderOf(folder, deleted) && folder != deleted;
			IMAPIFolder* nativeParent = null;
			OpenFolder(parent, &nativeParent);
			byte[] entryId = folder.EntryId;
			byte[] parentEntry = parent.EntryId;
			int hr;
			if (move)
			{
				IMAPIFolder* nativeDeleted = null;
				OpenFolder(deleted, &nativeDeleted);
				hr = nativeParent->CopyFolder(entryId, nativeDeleted, null, FOLDER_MOVE);
			}
			else
			{
				hr = nativeParent->DeleteFolder(entryId, DEL_FOLDERS | DEL_MESSAGES);
			}
			if (hr < 0)
			{
				DebugWriter.COMException(string.Format("{0}: failed: [{1}]", DebugWriter.GetPrefix(54), folder.Name), hr);
			}
			RemoveFolderInfo(entryId, parentEntry);
			if (move)
			{
				CreateFolderInfo(entryId, deleted.EntryId);
			}
		}

		/// <summary>
		/// Deletes every subfolder of folder for good; with no folder, those of the storage's
		/// Deleted Items.
		/// </summary>
		public virtual void DeleteAllFolders(IOutlookStorageInfo storage, IOutlookFolderInfo folder)
		{
			if (folder == null)
			{
				folder = GetSpecialFolder(storage, OutlookFolderType.Deleted);
			}
			if (folder == null)
			{
				return;
			}
			foreach (IOutlookFolderInfo child in new List<IOutlookFolderInfo>(GetSubFolders(folder)))
			{
				DeleteFolder(child, true);
			}
		}

		public virtual uint GetFolderItemsCount(IOutlookFolderInfo folder, [MarshalAs(UnmanagedType.U1)] bool subfolders)
		{
			return (uint)SumFolders(folder, subfolders, PR_CONTENT_COUNT, 68);
		}

		public virtual ulong GetFolderItemsSize(IOutlookFolderInfo folder, [MarshalAs(UnmanagedType.U1)] bool subfolders)
		{
			return SumFolders(folder, subfolders, PR_MESSAGE_SIZE, 69);
		}

		unsafe ulong SumFolders(IOutlookFolderInfo folder, bool subfolders, uint tag, int prefix)
		{
			if (folder == null)
			{
				return 0;
			}
			SaveNewMessages(folder);
			IMAPIFolder* native = null;
			OpenFolder(folder, &native);
			int value = 0;
			int hr = Module1.GetLongProp((IMAPIProp*)native, tag, ref value);
			if (hr < 0)
			{
				DebugWriter.WriteDebug("{0}: failed: [{1}] with code: [0x{2:X8}]", DebugWriter.GetPrefix(prefix), folder.Name, hr);
			}
			ulong sum = (ulong)Math.Max(value, 0);
			if (subfolders)
			{
				foreach (IOutlookFolderInfo child in new List<IOutlookFolderInfo>(GetSubFolders(folder)))
				{
					sum += SumFolders(child, true, tag, prefix);
				}
			}
			return sum;
		}

		/// <summary>
		/// Every item saved so far may be listed or counted, so the folder's waiting new items are
		/// written first.
		/// </summary>
		internal void FlushNewMessages(IOutlookFolderInfo folder)
		{
			SaveNewMessages(folder);
		}

		#endregion

		#region ITEMS

		/// <summary>
		/// A new item of the folder's item type; it is saved into the folder with the folder's
		/// other waiting items.
		/// </summary>
		public virtual IOutlookItem CreateNewItem(IOutlookFolderInfo folder)
		{
			OutlookItem item = CreateOutlookItem(folder);
			item.ParentFolder = folder;
			AddUnsavedItems(folder, item);
			return item;
		}

		public virtual unsafe void CopyItem(IOutlookItem item, IOutlookFolderInfo destination, [MarshalAs(UnmanagedType.U1)] bool moveItems)
		{
			ValidateFolderArgument(destination);
			IOutlookFolderInfo source = item.ParentFolder;
			if (item.EntryId == null || source == null)
			{
				item.SaveChanges(true);
				source = item.ParentFolder;
			}
			ValidateFolderArgument(source);
			IMAPIFolder* from = null;
			IMAPIFolder* to = null;
			OpenFolder(source, &from);
			OpenFolder(destination, &to);
			int hr = from->CopyMessages(new[] { item.EntryId }, to, moveItems ? MESSAGE_MOVE : 0u);
			if (hr < 0)
			{
				DebugWriter.COMException(string.Format("{0}: failed: [{1}]", DebugWriter.GetPrefix(43), destination.Name), hr);
			}
			if (moveItems)
			{
				item.IsDeleted = true;
			}
		}

		public virtual unsafe void CopyItems(IOutlookFolderInfo source, IOutlookFolderInfo destination, [MarshalAs(UnmanagedType.U1)] bool moveItems)
		{
			ValidateFolderArgument(source);
			ValidateFolderArgument(destination);
			SaveNewMessages(source);
			IMAPIFolder* from = null;
			IMAPIFolder* to = null;
			OpenFolder(source, &from);
			OpenFolder(destination, &to);
			List<byte[]> entries = ReadEntryIds(from, 0);
			int hr = entries.Count == 0 ? 0 : from->CopyMessages(entries.ToArray(), to, moveItems ? MESSAGE_MOVE : 0u);
			if (hr < 0)
			{
				DebugWriter.COMException(string.Format("{0}: failed: [{1}]", DebugWriter.GetPrefix(44), source.Name), hr);
			}
		}

		internal static unsafe List<byte[]> ReadEntryIds(IMAPIFolder* folder, uint flags)
		{
			List<byte[]> result = new List<byte[]>();
			IMAPITable* table = null;
			_SRowSet* rows = null;
			int hr = folder->GetContentsTable(flags, &table);
			if (hr >= 0)
			{
				hr = Mapi32.HrQueryAllRows(table, new[] { PR_ENTRYID }, null, 0, &rows);
				table->Release();
			}
			if (hr < 0)
			{
				DebugWriter.COMException(string.Format("{0}: failed: query rows", DebugWriter.GetPrefix(73)), hr);
			}
			for (int i = 0; i < rows->cRows; i++)
			{
				byte[] entryId = OutlookProfile.PropBinary(rows->Row(i)->lpProps, 0);
				if (entryId != null)
				{
					result.Add(entryId);
				}
			}
			Mapi32.FreeProws(rows);
			return result;
		}

		#endregion

		#region CHECK ITEMS

		/// <summary>
		/// Marks the check item valid when what it names (a storage, a folder or a contact group)
		/// still exists, and says so.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool ValidateItemCheck(IOutlookCheckItem item)
		{
			if (item == null)
			{
				return false;
			}
			bool valid;
			if (item.FullPath.Count <= 1)
			{
				valid = GetStorageFromCheck(item) != null;
			}
			else if (item.FolderType == OutlookFolderType.Distlist)
			{
				valid = GetAddressFromCheck(item) != null;
			}
			else
			{
				valid = GetFolderFromCheck(item) != null;
			}
			item.IsValid = valid;
			return valid;
		}

		#endregion

		#region ADDRESS LISTS

		/// <summary>
		/// The contact groups (distribution lists) saved in a contacts folder, read once.
		/// </summary>
		public virtual unsafe IOutlookAddressCollection GetSubGroups(IOutlookFolderInfo folder)
		{
			if (folder == null || !ValidateFolder(folder))
			{
				return new OutlookAddressCollection(_Logon);
			}
			OutlookFolderInfo owner = (OutlookFolderInfo)folder;
			lock (owner._subgroupsLock)
			{
				IOutlookAddressCollection groups = owner.Subgroups;
				if (groups.IsLoaded)
				{
					return groups;
				}
				IMAPIFolder* native = null;
				OpenFolder(folder, &native);
				IMAPITable* table = null;
				_SRowSet* rows = null;
				_SPropValue value = new _SPropValue();
				_SRestriction restriction = new _SRestriction();
				int hr;
				fixed (char* messageClass = "IPM.DistList")
				{
					value.ulPropTag = PR_MESSAGE_CLASS;
					value.Value.lpszW = messageClass;
					restriction.rt = RES_PROPERTY;
					restriction.res.resProperty.relop = RELOP_EQ;
					restriction.res.resProperty.ulPropTag = PR_MESSAGE_CLASS;
					restriction.res.resProperty.lpProp = &value;
					hr = native->GetContentsTable(0, &table);
					if (hr >= 0)
					{
						hr = Mapi32.HrQueryAllRows(table, new[] { PR_ENTRYID, PR_DISPLAY_NAME }, &restriction, 0, &rows);
						table->Release();
					}
				}
				if (hr < 0)
				{
					DebugWriter.COMException(string.Format("{0}: failed: [{1}]", DebugWriter.GetPrefix(71), folder.Name), hr);
				}
				for (int i = 0; i < rows->cRows; i++)
				{
					_SPropValue* props = rows->Row(i)->lpProps;
					OutlookPersonalDistlist group = new OutlookPersonalDistlist(_Logon, folder);
					group.Properties.Init(OutlookAddress.EntryIdTagId, OutlookProfile.PropBinary(props, 0));
					group.Properties.Init(OutlookAddress.DisplayNameTagId, OutlookProfile.PropString(props, 1) ?? string.Empty);
					groups.Add(group);
				}
				Mapi32.FreeProws(rows);
				groups.ParentEntryId = folder.EntryId;
				groups.Type = AddressCollectionType.ContactFolder;
				groups.IsLoaded = true;
				return groups;
			}
		}

		#endregion

		#region CATEGORIES AND NICKNAME CACHE

		/// <summary>
		/// Finds the storage's hidden message of that class in the folder (creating it when asked);
		/// false when there is none.
		/// </summary>
		unsafe bool OpenAssociatedMessage(IOutlookFolderInfo folder, string messageClass, bool create, IMessage** message)
		{
			*message = null;
			if (folder == null)
			{
				return false;
			}
			IMAPIFolder* native = null;
			OpenFolder(folder, &native);
			IMAPITable* table = null;
			_SRowSet* rows = null;
			_SPropValue value = new _SPropValue();
			_SRestriction restriction = new _SRestriction();
			int hr;
			fixed (char* text = messageClass)
			{
				value.ulPropTag = PR_MESSAGE_CLASS;
				value.Value.lpszW = text;
				restriction.rt = RES_PROPERTY;
				restriction.res.resProperty.relop = RELOP_EQ;
				restriction.res.resProperty.ulPropTag = PR_MESSAGE_CLASS;
				restriction.res.resProperty.lpProp = &value;
				hr = native->GetContentsTable(MAPI_ASSOCIATED, &table);
				if (hr >= 0)
				{
					hr = Mapi32.HrQueryAllRows(table, new[] { PR_ENTRYID }, &restriction, 1, &rows);
					table->Release();
				}
			}
			if (hr < 0)
			{
				DebugWriter.COMException(string.Format("{0}: failed: [{1}]", DebugWriter.GetPrefix(64), messageClass), hr);
			}
			byte[] entryId = rows->cRows > 0 ? OutlookProfile.PropBinary(rows->Row(0)->lpProps, 0) : null;
			Mapi32.FreeProws(rows);
			if (entryId != null)
			{
				uint objectType;
				hr = native->OpenEntry(entryId, MAPI_MODIFY, &objectType, (IUnknown**)message);
			}
			else if (create)
			{
				hr = native->CreateMessage(MAPI_ASSOCIATED, message);
				if (hr >= 0)
				{
					Module1.SetStringProp((IMAPIProp*)*message, PR_MESSAGE_CLASS, messageClass);
				}
			}
			else
			{
				return false;
			}
			if (hr < 0)
			{
				DebugWriter.COMException(string.Format("{0}: failed: open [{1}]", DebugWriter.GetPrefix(64), messageClass), hr);
			}
			return true;
		}

		/// <summary>
		/// The master category list, kept as XML in a hidden message of the storage's Calendar.
		/// </summary>
		unsafe OutlookCategoryList GetCategories(IOutlookStorageInfo storage)
		{
			OutlookCategoryList list = new OutlookCategoryList();
			IMessage* message = null;
			if (OpenAssociatedMessage(GetSpecialFolder(storage, OutlookFolderType.Calendar), CategoryListClass, false, &message))
			{
				byte[] data = null;
				int hr = Module1.GetBinaryProp((IMAPIProp*)message, PR_ROAMING_XMLSTREAM, ref data);
				message->Release();
				if (hr < 0)
				{
					DebugWriter.WriteDebug("{0}: failed: with code: [0x{1:X8}]", DebugWriter.GetPrefix(66), hr);
					return list;
				}
				DataStream stream = new DataStream();
				stream.Write(data, 0, data.Length);
				list.Deserialize(stream);
			}
			return list;
		}

		unsafe void SetCategories(IOutlookStorageInfo storage, OutlookCategoryList list)
		{
			if (!WriteAssociatedMessage(GetSpecialFolder(storage, OutlookFolderType.Calendar), CategoryListClass, PR_ROAMING_XMLSTREAM, list.Serialize().ToArray(), 67))
			{
				throw OutlookExceptions.CannotUpdateMasterCategory();
			}
		}

		/// <summary>
		/// Writes the data to the property of the folder's hidden message of the class (created when
		/// missing) and saves it; false when the message can't be opened.
		/// </summary>
		unsafe bool WriteAssociatedMessage(IOutlookFolderInfo folder, string messageClass, uint tag, byte[] data, int prefix)
		{
			IMessage* message = null;
			if (!OpenAssociatedMessage(folder, messageClass, true, &message))
			{
				return false;
			}
			try
			{
				int hr = Module1.SetBinaryProp((IMAPIProp*)message, tag, data);
				if (hr >= 0)
				{
					hr = ((IMAPIProp*)message)->SaveChanges(0);
				}
				if (hr < 0)
				{
					DebugWriter.COMException(string.Format("{0}: failed", DebugWriter.GetPrefix(prefix)), hr);
				}
			}
			finally
			{
				message->Release();
			}
			return true;
		}

		/// <summary>
		/// The autocomplete (nickname) cache, kept in a hidden message of the storage's Inbox; an
		/// empty cache when the storage has none.
		/// </summary>
		public virtual unsafe IOutlookNicknameCache GetStorageNicknameCache(IOutlookStorageInfo storage)
		{
			OutlookNicknameCache cache = new OutlookNicknameCache();
			IMessage* message = null;
			if (OpenAssociatedMessage(GetSpecialFolder(storage, OutlookFolderType.Inbox), AutocompleteClass, false, &message))
			{
				byte[] data = null;
				int hr = Module1.GetBinaryProp((IMAPIProp*)message, PR_ROAMING_BINARYSTREAM, ref data);
				byte[] entryId = null;
				Module1.GetBinaryProp((IMAPIProp*)message, PR_ENTRYID, ref entryId);
				message->Release();
				if (hr >= 0)
				{
					DataStream stream = new DataStream();
					stream.Write(data, 0, data.Length);
					if (!cache.Deserialize(stream))
					{
						DebugWriter.WriteDebug("{0}: invalid cache data", DebugWriter.GetPrefix(65));
					}
				}
				cache.EntryId = entryId;
			}
			cache.Storage = storage;
			return cache;
		}

		unsafe void SetNicknameCache(IOutlookStorageInfo storage, OutlookNicknameCache cache)
		{
			WriteAssociatedMessage(GetSpecialFolder(storage, OutlookFolderType.Inbox), AutocompleteClass, PR_ROAMING_BINARYSTREAM, cache.Serialize().ToArray(), 65);
		}

		#endregion
	}
}
