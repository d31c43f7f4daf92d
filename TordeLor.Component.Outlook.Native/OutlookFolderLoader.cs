/*
 * Caches a profile's message stores and folders in two indexed collections and answers lookups
 * against them, reading storages and subfolders on demand through native calls. Path lookups walk
 * a path one level at a time. Each level's subfolders are pulled into the cache, a missing folder
 * is created when asked, and a direct hash lookup is the last resort. Store notifications for
 * created, moved, copied and deleted folders patch the parent's subfolder list and drop removed
 * subtrees, marking them deleted. New items waiting to be saved are held per folder id until
 * SaveNewMessages writes them, and Reload, Destroy and Dispose tear the caches and native session
 * down in stages.
 */
#define DEBUG


using System;
using System.Collections.Generic;
using System.Diagnostics;
using TordeLor.Common;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	public partial class OutlookFolderLoader : IOutlookFolderLoader, IDisposable
	{
		/// <summary>
		/// Runs the managed cleanup through Dispose(true), then tells the runtime not to finalize
		/// this object, since its cleanup has already run.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		public virtual IOutlookLogon Logon
		{
			get
			{
				return _Logon;
			}
		}

		public virtual IOutlookStorageInfo CurrentStorage
		{
			get
			{
				var fieldValue = _CurrentStorage;
				// An unset current storage falls back to DefaultStorage on every read; Reload and
				// ClearData null the field, which brings the fallback back.
				return (fieldValue == null) ? DefaultStorage : fieldValue;
			}
			set
			{
				_CurrentStorage = value;
			}
		}

		public virtual IOutlookProfile CurrentProfile
		{
			get
			{
				// Resolved once from the logon's current profile name and kept until Reload or
				// ClearData clears it.
				if (_CurrentProfile == null)
				{
					_CurrentProfile = _Logon.GetProfile(_Logon.CurrentProfile);
				}
				return _CurrentProfile;
			}
		}

		public virtual IOutlookFolderInfo PublicFolders
		{
			get
			{
				if (_PublicFolders == null)
				{
					// Storages must be loaded first, because the lookup by provider entry hash
					// below only finds storages already held in _storages.
					LoadAllStorages(false);

					IOutlookService exchangeService = null;
					List<IOutlookService> exchangeServices = CurrentProfile.ExchangeServices;
					if (exchangeServices.Count == 0)
					{
						// Nothing is cached when there is no Exchange service, so every later read
						// repeats the search.
						return null;
					}

					if (exchangeServices.Count == 1)
					{
						exchangeService = exchangeServices[0];
					}
					else
					{
						// With several services, the first one with bit 1 of ResourceFlags set
						// wins; if none has it, the first service in the list is used.
						foreach (IOutlookService service in exchangeServices)
						{
							if ((service.ResourceFlags & 1u) != 0)
							{ // primary service service
								exchangeService = service;
								break;
							}
						}

						if (exchangeService == null)
						{
							exchangeService = exchangeServices[0];
						}
					}

					if (exchangeService != null)
					{
						foreach (IOutlookProvider provider in exchangeService.Providers)
						{
							if (provider.ProfileType == 3)
							{	// public folders service
								OutlookStorageInfo storage = _storages.GetItemByEntryHash(provider.EntryHash);
								if (storage != null)
								{
									_PublicFolders = GetSpecialFolder(storage, OutlookFolderType.PublicFolders);
								}
								// Only the first provider of that type is tried; if its storage is
								// not loaded, _PublicFolders stays null and the search runs again
								// on the next read.
								break;
							}
						}
					}
				}
				return _PublicFolders;
			}
		}

		public virtual IOutlookFolderInfo GetFolderFromId(uint id)
		{
			return _folders.GetItemById(id);
		}

		/// <summary>
		/// Resolves a path whose first element names the storage and whose later elements are
		/// folder names. It tries the hash of the whole path first. Failing that, it walks level by
		/// level: it hashes each prefix, loads the top folder and each found folder's subfolders
		/// into the cache, and creates a missing level when create is set. Example: for [store,
		/// Inbox, Work] it checks the hash of [store, Inbox], loads Inbox's subfolders, then checks
		/// the full-path hash and stops there.
		/// </summary>
		public virtual IOutlookFolderInfo GetFolderFromPath(System.Collections.IList path, System.Collections.IList pathType, [MarshalAs(UnmanagedType.U1)] bool create)
		{
			IOutlookFolderInfo result = null;
			IOutlookStorageInfo storage = GetStorageFromPath(path);
			if (storage != null)
			{
				ValidateStorageLoad(storage);
				// A count of -1 hashes the whole list, while the loop below passes index + 1 to
				// hash only the prefix ending at path[index]; both calls also take the storage's
				// UniqueId, so the hash is tied to this storage.
				var pathCrc = Module1.Crc64_ComputeI(path, -1, (uint)storage.UniqueId);
				result = _folders.GetItemByPathHash(pathCrc);
				if (result == null)
				{
					IOutlookFolderInfo parent = null;
					int index = 1;
					if (index < path.Count)
					{
						for ( ; index < path.Count; ++index)
						{
							var xPathCrc = Module1.Crc64_ComputeI(path, index + 1, (uint)storage.UniqueId);
							result = _folders.GetItemByPathHash(xPathCrc);
							if (result == null)
							{
								// Only the first level starts from the storage's top folder; a
								// deeper level is looked up after its parent's subfolders were
								// loaded on the previous pass.
								if (index == 1)
								{
									var folder = GetSpecialFolder(storage, OutlookFolderType.TopFolder);
									if (folder == null)
									{
										break;
									}

									parent = folder;
									GetSubFolders(folder);
									result = _folders.GetItemByPathHash(xPathCrc);
								}

								if (result == null)
								{
									if (create)
									{
										if (parent != null)
										{
											OutlookItemType type = OutlookItemType.Unknown;
											// A created folder takes its item type from pathType
											// at the same index; a null or short pathType leaves
											// it Unknown.
											if (pathType != null && index < pathType.Count)
											{
												type = (OutlookItemType)pathType[index];
											}
											result = CreateOpenFolderInfo(parent, (string)path[index], type, create);
										}
									}
									if (result == null) { break; }
								}
							}

							// Reaching a folder whose hash equals the full-path hash ends the
							// walk.
							if (result.PathHash == pathCrc) { break; }

							GetSubFolders(result);
							parent = result;
						}
					}
					// When the walk stopped without a result, one more direct lookup catches a
					// folder that the loads above brought into the cache.
					if (result == null)
					{
						result = _folders.GetItemByPathHash(pathCrc);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Works like GetFolderFromPath, but each element is an IOutlookPathItem carrying its own
		/// hash, display name and item type, so nothing is hashed here. Fewer than two elements,
		/// meaning no folder after the storage, return null.
		/// </summary>
		public virtual IOutlookFolderInfo GetFolderFromFullPath(System.Collections.IList path, [MarshalAs(UnmanagedType.U1)] bool create)
		{
			if (path != null && path.Count >= 2)
			{
				IOutlookFolderInfo result = null;
				IOutlookStorageInfo storage = GetStorageFromFullPath(path);
				if (storage != null)
				{
					ValidateStorageLoad(storage);
					// The last element's hash stands for the whole path.
					var pathCrc = ((IOutlookPathItem)path[path.Count - 1]).PathHash;
					result = _folders.GetItemByPathHash(pathCrc);
					if (result == null)
					{
						IOutlookFolderInfo parent = null;
						int index = 1;
						if (index < path.Count)
						{
							for ( ; index < path.Count; ++index)
							{
								var item = (IOutlookPathItem)path[index];
								var xPathCrc = item.PathHash;
								result = _folders.GetItemByPathHash(xPathCrc);
								if (result == null)
								{
									if (index == 1)
									{
										var folder = GetSpecialFolder(storage, OutlookFolderType.TopFolder);
										if (folder == null)
										{
											break;
										}

										parent = folder;
										GetSubFolders(folder);
										result = _folders.GetItemByPathHash(xPathCrc);
									}
									if (result == null)
									{
										if (create)
										{
											if (parent != null)
											{
												result = CreateOpenFolderInfo(parent, item.DisplayName, item.ItemType, create);
											}
										}
										if (result == null) { break; }
									}
								}
								if (result.PathHash != pathCrc)
								{
									GetSubFolders(result);
									parent = result;
								}
								else
								{ break; }
							}
						}
						if (result == null)
						{
							result = _folders.GetItemByPathHash(pathCrc);
						}
					}
				}
				return result;
			}
			return null;
		}

		/// <summary>
		/// Handles a created folder. The new folder is only built and added when the parent's
		/// subfolder list already holds entries; an empty list is left as it is. HasChildren is set
		/// in both cases.
		/// </summary>
		void CreateFolderInfo(byte[] folderEntry, byte[] parentEntry)
		{
			OutlookFolderInfo parentFolder;
			parentFolder = _folders.GetItemByEntry(parentEntry);
			if (parentFolder != null)
			{
				lock (parentFolder._subfoldersLock)
				{
					if (parentFolder.Subfolders.Count > 0)
					{
						var createdFolder = (OutlookFolderInfo)CreateFolderInfo(folderEntry);
						if (createdFolder != null)
						{
							createdFolder.ParentFolder = parentFolder.Id;
							// Removing before adding keeps a folder that the list already holds as
							// equal from appearing twice, for example when the same creation is
							// reported again.
							parentFolder.Subfolders.Remove(createdFolder);
							parentFolder.Subfolders.Add(createdFolder);
						}
					}
					parentFolder.HasChildren = true;
				}
			}
		}

		/// <summary>
		/// Resolves a saved check item in rounds. With UniqueId set, it tries PathHash,
		/// DisplayPathHash and then the full path. If that fails, it zeroes UniqueId, retries both
		/// hashes, restores UniqueId and tries the full path once more; an item without UniqueId
		/// tries both hashes and then the full path. A found folder whose
		/// EntryHash differs from the item's overwrites the item's EntryId, so the item is changed
		/// in place.
		/// </summary>
		public virtual IOutlookFolderInfo GetFolderFromCheck(IOutlookCheckItem item)
		{
			// A null item throws the exception that Marshal maps from the shown failure code,
			// rather than returning null; the other public methods here use the same guard.
			if (item == null) { Marshal.ThrowExceptionForHR(unchecked((int)0x80004005)); }

			IOutlookFolderInfo result = null;
			LoadAllStorages(false);
			IOutlookStorageInfo storage = GetStorageFromCheck(item);
			if (storage != null)
			{
				ValidateStorageLoad(storage);
				ushort uniqueId = 0;
				if (item.UniqueId != 0)
				{
					if (item.PathHash != 0)
					{
						result = _folders.GetItemByPathHash(item.PathHash);
					}
					if (result == null && item.DisplayPathHash != 0)
					{	// search by display path hash
						result = _folders.GetItemByPathHash(item.DisplayPathHash);
					}

					if (result == null)
					{
						result = GetFolderFromFullPath(item.FullPath, false);
					}

					if (result == null)
					{
						// reset unique id to search by path hash
						uniqueId = item.UniqueId;
						item.UniqueId = 0;
					}
				}

				// This round runs with UniqueId zeroed when the first round failed, or with the
				// item's own zero UniqueId when it never had one.
				if (result == null)
				{
					if (item.PathHash != 0)
					{	// search by path hash
						result = _folders.GetItemByPathHash(item.PathHash);
					}
					if (result == null && item.DisplayPathHash != 0)
					{	// search by display path hash
						result = _folders.GetItemByPathHash(item.DisplayPathHash);
					}

					if (uniqueId != 0)
					{
						item.UniqueId = uniqueId; // restore unique id
					}

					// A folder not loaded yet is found by walking its path.
					if (result == null)
					{
						result = GetFolderFromFullPath(item.FullPath, false);
					}
				}

				if (result != null)
				{
					if (item.EntryHash != result.EntryHash)
					{	// other storage (account) - update entry id
						item.EntryId = result.EntryId;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Builds a fully checked item carrying the folder's entry id and full path, which
		/// GetFolderFromCheck can later turn back into the folder.
		/// </summary>
		public virtual IOutlookCheckItem CreateCheckItemFromFolder(IOutlookFolderInfo info)
		{
			if (info == null)
			{
				Marshal.ThrowExceptionForHR(unchecked((int)0x80004005));
			}
			OutlookCheckItem check = new OutlookCheckItem();
			check.EntryId = info.EntryId;
			check.CheckState = OutlookCheckState.CompleteCheck;
			check.AppendPath(info.FullPath);
			return check;
		}

		public virtual IOutlookFolderInfo GetFolderFromEntryHash(ulong hash)
		{
			return _folders.GetItemByEntryHash(hash);
		}

		public virtual IOutlookFolderInfo GetFolderFromPathHash(ulong hash)
		{
			return _folders.GetItemByPathHash(hash);
		}

		public virtual IOutlookStorageInfo GetStorageFromId(uint id)
		{
			return _storages.GetItemById(id);
		}

		public virtual IOutlookStorageInfo GetStorageFromEntryHash(ulong hash)
		{
			return _storages.GetItemByEntryHash(hash);
		}

		public virtual IOutlookCheckItem CreateCheckItemFromStore(IOutlookStorageInfo info)
		{
			if (info == null)
			{
				Marshal.ThrowExceptionForHR(unchecked((int)0x80004005));
			}
			OutlookCheckItem check = new OutlookCheckItem();
			check.EntryId = info.EntryId;
			check.CheckState = OutlookCheckState.CompleteCheck;
			check.AppendPath(info.FullPath);
			return check;
		}

		public virtual IOutlookStorageInfo GetStorageFromService(byte[] serviceId)
		{
			// The service id bytes are hashed with CRC-64, and the storage is found by that
			// service hash.
			ulong hash = Crc64.Compute(serviceId);
			return GetStorageFromServiceHash(hash);
		}

		/// <summary>
		/// Only distribution-list items with at least two path elements resolve; everything else
		/// returns null. The path minus its last element names the parent folder, and the last
		/// element's display name names the group. Example: [store, Contacts, Team] looks up
		/// [store, Contacts], then searches its subgroups for Team.
		/// </summary>
		public virtual IOutlookAddress GetAddressFromCheck(IOutlookCheckItem item)
		{
			if (item == null) { Marshal.ThrowExceptionForHR(unchecked((int)0x80004005)); }

			int fullCount = item.FullPath.Count;
			if (item.FolderType == OutlookFolderType.Distlist)
			{
				if (fullCount > 1)
				{	/* build path to the folder ... */
					int i = 0;
					var newPath = new OutlookCheckItem();
					int count = fullCount - 1;
					if (i < count)
					{
						for ( ; i < count; ++i)
						{
							newPath.AppendPath(item.FullPath[i]);
						}
					}
					var groupItem = item.FullPath[fullCount - 1];
					var parentFolder = GetFolderFromCheck(newPath);
					if (parentFolder != null)
					{
						var subgroups = GetSubGroups(parentFolder);
						return subgroups.SearchItemByName(groupItem.DisplayName);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Walks up through GetParentFolder, inserting each folder at the front, and stops before a
		/// TopFolder or Storages folder. The list therefore runs from the first folder under the
		/// root down to the given folder. The given folder is always included, even when it is
		/// itself a top folder. Example: Work under Inbox gives [Inbox, Work].
		/// </summary>
		public virtual List<IOutlookFolderInfo> GetFoldersPath(IOutlookFolderInfo info)
		{
			if (info == null)
			{
				Marshal.ThrowExceptionForHR(unchecked((int)0x80004005));
			}

			IOutlookFolderInfo currentFolder = info;
			var result = new List<IOutlookFolderInfo>();
			do
			{
				result.Insert(0, currentFolder);
				currentFolder = GetParentFolder(currentFolder);
			}
			while (currentFolder != null &&
				currentFolder.FolderType != OutlookFolderType.TopFolder &&
				currentFolder.FolderType != OutlookFolderType.Storages);

			return result;
		}

		public virtual IOutlookItemInfo CreateItemInfo(IOutlookFolderInfo folder, byte[] messageId)
		{
			// The folder must be non-null; the new item only records the entry id and the parent
			// folder id and is not added to any cache.
			var info = new OutlookItemInfo(folder.ItemType);
			info.EntryId = messageId;
			info.ParentFolder = folder.Id;
			return info;
		}

		public virtual List<IOutlookStorageInfo> GetAllStorages(
			[MarshalAs(UnmanagedType.U1)] bool forceValidate)
		{
			LoadAllStorages(forceValidate);

			List<IOutlookStorageInfo> result = new List<IOutlookStorageInfo>();
			// Copies the values into a new list so callers get a snapshot; the order follows the
			// dictionary's enumeration.
			foreach (OutlookStorageInfo item in _storages.Items.Values)
			{
				result.Add(item);
			}
			return result;
		}

		/// <summary>
		/// Opens or creates each name in path in turn, starting under folder, with type[i] as the
		/// item type for step i, so type needs at least as many entries as path. A null or deleted
		/// folder, or one with Id uint.MaxValue (the value used throughout for no id), returns
		/// null. A chain that ends in null throws instead, and an empty path returns folder itself.
		/// </summary>
		public virtual IOutlookFolderInfo CreateOpenFolderInfo(
			IOutlookFolderInfo folder, System.Collections.IList path,
			System.Collections.IList type, [MarshalAs(UnmanagedType.U1)] bool create)
		{
			if (folder != null)
			{
				if (!folder.IsDeleted)
				{
					if (folder.Id != uint.MaxValue)
					{
						LoadAllStorages(false);

						IOutlookFolderInfo parentFolder = folder;
						int i = 0;
						if (i < path.Count)
						{
							for ( ; i < path.Count; ++i)
							{
								parentFolder = CreateOpenFolderInfo(parentFolder, (string)path[i], (OutlookItemType)type[i], create);
							}
						}
						if (parentFolder == null)
						{
							if (DebugWriter.Level == LoggingLevel.Debug)
							{
								DebugWriter.Write("{0}: {1}", DebugWriter.GetPrefix(52), "failed to open folder");
							}
							throw new Exception("Error open folder");
						}
						return parentFolder;
					}
				}
			}
			return null;
		}

		public virtual IOutlookFolderInfo CreateOpenFolderInfo(
			IOutlookStorageInfo storage, System.Collections.IList path, 
			System.Collections.IList type, [MarshalAs(UnmanagedType.U1)] bool create)
		{
			// Same as the folder overload, starting from the storage's top folder.
			IOutlookFolderInfo parent = GetSpecialFolder(storage, OutlookFolderType.TopFolder);
			return CreateOpenFolderInfo(parent, path, type, create);
		}

		/// <summary>
		/// Runs only once, because ClearData sets _Logon to null and a second call then does
		/// nothing. Both caches are released and every reference dropped, after which the loader
		/// cannot be used.
		/// </summary>
		public virtual void Destroy()
		{
			if (_Logon != null)
			{
				ClearData();
				_folders.Release();
				_storages.Release();

				_folders = null;
				_storages = null;

				_openFolders = null;
				_openStorages = null;
				_ItemLoader = null;
				_Logon = null;
			}
		}

		/// <summary>
		/// Forgets the lazily resolved profile, current storage and public folders, closes open
		/// native objects and empties both caches. Pending unsaved items are dropped without being
		/// saved.
		/// </summary>
		public virtual void Reload()
		{
			_CurrentProfile = null;
			_CurrentStorage = null;
			_PublicFolders = null;

			CloseAllStorages();
			_storages.Clear();
			_folders.Clear();
			_unsavedItems.Clear();
			lock (_storages.RootLock)
			{
				_ReloadStorages = true;
			}
		}

		/// <summary>
		/// Applies a store notification to the cache. folders holds entry ids by position: [0] the
		/// folder and [1] its parent. For a move, [1] is the new parent, [2] an optional entry id
		/// to remove and [3] the old parent.
		/// </summary>
		public virtual void ReloadFolders(byte[] storageId, List<byte[]> folders, OutlookStorageEvent eventType)
		{
			if (DebugWriter.Level == LoggingLevel.Debug)
			{
				DebugWriter.Write("{0}: {1}", DebugWriter.GetPrefix(34), eventType);
			}

			string storeName = System.BitConverter.ToString(storageId);
			switch (eventType)
			{
				case OutlookStorageEvent.FolderCreated:
					{
						// With _CreateSubfolder set, creation events are only logged and the cache
						// is left unchanged.
						if (!_CreateSubfolder)
						{
							CreateFolderInfo(folders[0], folders[1]);
						}
						else
						{
							if (DebugWriter.Level == LoggingLevel.Debug)
							{
								DebugWriter.Write("{0}: {1}", DebugWriter.GetPrefix(34), "create subfolders");
							}
							Debug.WriteLine("ReloadFolders::CreateSubfolder");
						}
						break;
					}
				case OutlookStorageEvent.FolderDeleted:
					{
						RemoveFolderInfo(folders[0], folders[1]);
						break;
					}
				case OutlookStorageEvent.FolderMoved:
					{
						// An empty or null [2] falls back to [0] for the entry to remove, and the
						// folder is then re-added under [1].
						if (folders[2] != null && folders[2].Length > 0)
						{
							RemoveFolderInfo(folders[2], folders[3]);
						}
						else
						{
							RemoveFolderInfo(folders[0], folders[3]);
						}
						CreateFolderInfo(folders[0], folders[1]);
						break;
					}
				case OutlookStorageEvent.FolderCopied:
					{
						CreateFolderInfo(folders[0], folders[1]);
						break;
					}
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsSubfolderOf(IOutlookFolderInfo folder, IOutlookFolderInfo parent)
		{
			if (folder != null)
			{
				if (parent != null)
				{
					if (folder.Id != uint.MaxValue)
					{
						do
						{
							if (folder.ParentFolder != uint.MaxValue)
							{
								if (folder.ParentFolder == parent.Id)
								{
									return true;
								}
								folder = _folders.GetItemById(folder.ParentFolder);
							}
							else
								break;
						}
						while (folder != null);
					}
				}
			}
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsSubfolderOfType(IOutlookFolderInfo folder, OutlookFolderType type)
		{
			if (folder != null)
			{
				if (folder.Id != uint.MaxValue)
				{
					if (folder.FolderType == type)
					{
						return true;
					}
					do
					{
						if (folder.ParentFolder != uint.MaxValue)
						{
							if (folder.FolderType == type)
							{
								return true;
							}
							folder = _folders.GetItemById(folder.ParentFolder);
						}
						else
							break;
					}
					while (folder != null);
				}
			}
			return false;
		}

		/// <summary>
		/// Each field is read once into a local so the null test and Close act on the same object;
		/// the caches are closed but kept, whereas ClearData also disposes them.
		/// </summary>
		public virtual void CloseAllStorages()
		{
			var folders = _openFolders;
			if (folders != null)
			{
				folders.Close();
			}
			var storages = _openStorages;
			if (storages != null)
			{
				storages.Close();
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool ValidateStorage(IOutlookStorageInfo info)
		{
			if (info != null && info.Id != uint.MaxValue)
			{
				if (_storages.Items.ContainsKey(info.Id))
				{
					ValidateStorageLoad(info);
					return true;
				}
			}
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool ValidateFolder(IOutlookFolderInfo info)
		{
			if (info != null)
			{
				if (info.Id != uint.MaxValue)
				{
					if (_folders.Items.ContainsKey(info.Id))
					{
						return true;
					}
				}
			}
			return false;
		}

		public virtual uint GetStorageItemsCount(IOutlookStorageInfo storage)
		{
			IOutlookFolderInfo folder = GetSpecialFolder(storage, OutlookFolderType.TopFolder);
			return GetFolderItemsCount(folder, true);
		}

		public virtual ulong GetStorageItemsSize(IOutlookStorageInfo storage)
		{
			IOutlookFolderInfo folder = GetSpecialFolder(storage, OutlookFolderType.TopFolder);
			return GetFolderItemsSize(folder, true);
		}

		public virtual IOutlookAccountInfo GetStorageAccount(IOutlookStorageInfo storage)
		{
			return null;
		}

		public virtual List<IOutlookCategory> GetStorageCategories(IOutlookStorageInfo storage)
		{
			return GetCategories(storage).Categories;
		}

		/// <summary>
		/// Each category is cloned, so later changes to the caller's list or its items do not reach
		/// the saved list; a null list throws.
		/// </summary>
		public virtual void SetStorageCategories(IOutlookStorageInfo storage, List<IOutlookCategory> categories)
		{
			var blapCategories = new OutlookCategoryList();
			{
				int index = 0;
				if (index < categories.Count)
				{
					for ( ; index < categories.Count; ++index)
					{
						blapCategories.Categories.Add(categories[index].Clone());
					}
				}
			}
			SetCategories(storage, blapCategories);
		}

		public virtual void SetStorageNicknameCache(IOutlookStorageInfo storage, IOutlookNicknameCache nkCache)
		{
			SetNicknameCache(storage, (OutlookNicknameCache)nkCache);
		}

		/// <summary>
		/// Root folders are read once and cached on the storage object; storage must be an
		/// OutlookStorageInfo, or the cast throws.
		/// </summary>
		public virtual IOutlookFolderCollection GetStorageSubfolders(IOutlookStorageInfo storage)
		{
			OutlookStorageInfo blapStorage = (OutlookStorageInfo)storage;
			if (blapStorage._Subfolders == null)
			{
				blapStorage._Subfolders = GetRootFolders(blapStorage);
			}
			return blapStorage._Subfolders;
		}

		/// <summary>
		/// Services are checked in profile order, and a service with a ProfileOfflineStore returns
		/// it at once, before its providers are matched. Otherwise the provider owning the
		/// storage's EntryHash gives its PstFilename. Without one, the service's system provider's
		/// offline store is tried, then the first provider in the service with a PstFilename or
		/// ProfileOfflineStore. No match returns an empty string.
		/// </summary>
		public virtual string GetStorageFilename(IOutlookStorageInfo storage)
		{
			var profile = CurrentProfile;
			foreach (IOutlookService service in profile.Services)
			{
				if (String.IsNullOrEmpty(service.ProfileOfflineStore))
				{
					var provider = service.SearchProvider(storage.EntryHash);
					if (provider != null)
					{
						if (String.IsNullOrEmpty(provider.PstFilename))
						{
							var systemProvider = service.SearchSystemProvider();
							if (systemProvider != null)
							{
								if (!String.IsNullOrEmpty(systemProvider.ProfileOfflineStore))
								{
									return systemProvider.ProfileOfflineStore;
								}
							}
							foreach (var next in service.Providers)
							{
								if (!String.IsNullOrEmpty(next.PstFilename))
								{
									return next.PstFilename;
								}
								if (!String.IsNullOrEmpty(next.ProfileOfflineStore))
								{
									return next.ProfileOfflineStore;
								}
							}
						}
						else
						{
							return provider.PstFilename;
						}
					}
				}
				else
				{
					return service.ProfileOfflineStore;
				}
			}
			return String.Empty;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool GetStorageUnicodeFlag(IOutlookStorageInfo storage)
		{
			OutlookStorageInfo info = (OutlookStorageInfo)storage;
			// The storage is loaded first so _SupportMask is filled, and the result is bit 18 of
			// that mask.
			this.ValidateStorageLoad(storage);
			return ((info._SupportMask >> 18) & 1) != 0;
		}

		/// <summary>
		/// Pending items are kept per folder Id until SaveNewMessages saves and clears them; the
		/// dictionary is not locked here.
		/// </summary>
		internal void AddUnsavedItems(IOutlookFolderInfo info, OutlookItem item)
		{
			List<OutlookItem> list = null;
			if (!_unsavedItems.TryGetValue(info.Id, out list))
			{
				list = new List<OutlookItem>();
				_unsavedItems[info.Id] = list;
			}
			list.Add(item);
		}

		internal void RemoveUnsavedItems(IOutlookFolderInfo info, OutlookItem item)
		{
			List<OutlookItem> list = null;
			if (_unsavedItems.TryGetValue(info.Id, out list))
			{
				list.Remove(item);
			}
		}

		unsafe internal IOutlookFolderInfo OpenFolder(IMessage* pMessage, IMAPIFolder** ppFolder)
		{
			int result;
			byte[] parentEntry = null;
			// The parent entry id comes from Module1.GetBinaryProp. A failure is
			// only logged, and the folder info is then built from whatever parentEntry holds
			// before the folder is opened into *ppFolder.
			result = Module1.GetBinaryProp((IMAPIProp*)pMessage, PR_PARENT_ENTRYID, ref parentEntry);
			if (result < 0 && DebugWriter.Level == LoggingLevel.Debug)
			{
				DebugWriter.Write("{0}: failed: get parent entry id with code: [0x{1:X8}]", DebugWriter.GetPrefix(48), result);
			}
			var folder = CreateFolderInfo(parentEntry);
			return OpenFolder(folder, ppFolder);
		}

		/// <summary>
		/// Each open cache is closed, has its Items set to null, is disposed and then has its field
		/// cleared, in that order. The native session is released last.
		/// </summary>
		void ClearData()
		{
			_Logon = null;
			_CurrentProfile = null;
			_PublicFolders = null;

			if (_openStorages != null)
			{
				if (DebugWriter.Level == LoggingLevel.Debug)
				{
					DebugWriter.Write("Folder Loader (closing storages...)");
				}

				var storages = _openStorages;
				storages.Close();
				storages.Items = null;
				{
					var temp = _openStorages;
					if (temp != null)
					{
						temp.Dispose();
					}
				}
				_openStorages = null;

				if (DebugWriter.Level == LoggingLevel.Debug)
				{
					DebugWriter.Write("Folder Loader (closing storages complete)");
				}
			}

			if (_openFolders != null)
			{
				if (DebugWriter.Level == LoggingLevel.Debug)
				{
					DebugWriter.Write("Folder Loader (closing folders...)");
				}

				var subfolders = _openFolders;
				subfolders.Close();
				subfolders.Items = null;
				{
					var temp = _openFolders;
					if (temp != null)
					{
						temp.Dispose();
					}
				}
				_openFolders = null;

				if (DebugWriter.Level == LoggingLevel.Debug)
				{
					DebugWriter.Write("Folder Loader (closing folders complete)");
				}
			}

			_CurrentStorage = null;
			_nativeSession.Release();
		}

		unsafe void SetNativeFolderType(IMAPIFolder* pFolder, OutlookItemType type)
		{
			string currentClass = null;
			if (OutlookFolderInfo.GetFolderClass(type, ref currentClass))
			{
				// The class is written through Module1.SetStringProp only when the item type has a folder
				// class mapping.
				Module1.SetStringProp((IMAPIProp*)pFolder, PR_CONTAINER_CLASS, currentClass);
			}
		}

		/// <summary>
		/// Finds the cached instance of a folder by trying Id, path hash, display path hash and
		/// entry hash in that order; a set Id decides alone, even when its lookup returns null. An
		/// uncached folder is cloned and registered. The whole search and add run under RootLock,
		/// so two threads cannot both add the same folder.
		/// </summary>
		IOutlookFolderInfo SearchFolderInfo(IOutlookFolderInfo folder)
		{
			OutlookFolderInfo folderInfo = null;
			lock (_folders.RootLock)
			{
				if (folder.Id != uint.MaxValue)
				{
					return _folders.GetItemById(folder.Id);
				}

				folderInfo = _folders.GetItemByPathHash(folder.PathHash);
				if (folderInfo != null)
					return folderInfo;

				folderInfo = _folders.GetItemByPathHash(folder.DisplayPathHash);
				if (folderInfo != null)
					return folderInfo;

				folderInfo = _folders.GetItemByEntryHash(folder.EntryHash);
				if (folderInfo != null)
					return folderInfo;

				folderInfo = (OutlookFolderInfo)folder.Clone();
				_folders.Add(folderInfo, folderInfo.EntryHash, 0, folderInfo.PathHash, folderInfo.DisplayPathHash);
			}
			return folderInfo;
		}

		unsafe string GetFolderName(IMAPIFolder* mapiFolder)
		{
			int result;
			string name = null;
			result = Module1.GetStringProp((IMAPIProp*)mapiFolder, PR_DISPLAY_NAME, ref name);
			// When memory runs short, the name is read again through Module1.ReadStringStream; if both
			// calls fail, name stays null and only a log line records it.
			if (result == Module1.MAPI_E_NOT_ENOUGH_MEMORY)
			{
				result = Module1.ReadStringStream((IMAPIProp*)mapiFolder, PR_DISPLAY_NAME, ref name);
			}
			if (result < 0 && DebugWriter.Level == LoggingLevel.Debug)
			{
				DebugWriter.Write("{0}: failed: get folder name with code: [0x{1:X8}]", DebugWriter.GetPrefix(50), result);
			}
			return name;
		}

		/// <summary>
		/// Only folders still Unknown are updated. A class with no mapping leaves the matching type
		/// unchanged, and a null class changes nothing.
		/// </summary>
		void UpdateFolderType(IOutlookFolderInfo folder, string folderClass)
		{
			OutlookItemType type = default(OutlookItemType);
			OutlookFolderType foldType = default(OutlookFolderType);
			if (folderClass != null && folder.FolderType == OutlookFolderType.Unknown)
			{
				if (OutlookFolderInfo.GetFolderType(folderClass, ref foldType))
				{
					folder.FolderType = foldType;
				}
				if (OutlookFolderInfo.GetItemType(folderClass, ref type))
				{
					folder.ItemType = type;
				}
			}
		}

		/// <summary>
		/// Builds the folder's full path from the parent's full path plus its own segment, then
		/// indexes the folder under both new hashes. A folder with a null parent keeps its path.
		/// </summary>
		void UpdateFolderPath(IOutlookFolderInfo parent, IOutlookFolderInfo folder)
		{
			if (parent != null)
			{
				string displayName = folder.Name;
				string pathName = folder.PathName;
				
				var folderType = folder.FolderType;
				var itemType = folder.ItemType;
				
				((IOutlookStorageObject)folder).AppendPath(parent.FullPath);

				((IOutlookStorageObject)folder).AppendPath(pathName, displayName,
					folderType, itemType, 0);
				
				_folders.UpdatePathHash(((OutlookFolderInfo)folder), folder.PathHash);
				_folders.UpdatePathHash(((OutlookFolderInfo)folder), folder.DisplayPathHash);
			}
		}

		/// <summary>
		/// Goes through GetSubFolders, so the parent's subfolders are read before the name match;
		/// returns null when there is no list or no match.
		/// </summary>
		IOutlookFolderInfo SearchSubfolder(IOutlookFolderInfo parent, string name)
		{
			IOutlookFolderInfo folder = null;
			var subfolders = GetSubFolders(parent);
			if (subfolders != null)
			{
				folder = subfolders.SearchItem(name);
			}
			return folder;
		}

		/// <summary>
		/// A cached child is unlinked from its parent, whose HasChildren is cleared when the list
		/// empties, and is then removed with its subtree. When the child is not cached, every
		/// cached subfolder of the parent is dropped instead, so no entry in that list outlives the
		/// deleted folder.
		/// </summary>
		void RemoveFolderInfo(byte[] folderEntry, byte[] parentEntry)
		{
			OutlookFolderInfo parent, child;
			child = _folders.GetItemByEntry(folderEntry);
			if (child != null)
			{
				parent = _folders.GetItemByEntry(parentEntry);
				if (parent != null)
				{
					lock (parent._subfoldersLock)
					{
						parent.Subfolders.Remove(child);
						if (parent.Subfolders.Count == 0)
						{
							parent.Subfolders.Clear();
							parent.HasChildren = false;
						}
					}
				}
				RemoveFolderInfo(child);
			}
			else
			{
				if (parentEntry != null)
				{
					parent = _folders.GetItemByEntry(parentEntry);
					if (parent != null)
					{
						lock (parent._subfoldersLock)
						{
							RemoveAllSubfoldersInfo(parent);
						}
					}
				}
			}
		}

		/// <summary>
		/// Removes the subtree first, then tells _ItemLoader, drops the folder from _folders and
		/// clears it. IsDeleted lets holders of the old object notice, as CreateOpenFolderInfo and
		/// FolderInSpecialFolder check it.
		/// </summary>
		void RemoveFolderInfo(IOutlookFolderInfo item)
		{
			OutlookFolderInfo info = (OutlookFolderInfo)item;
			lock (info._subfoldersLock)
			{
				RemoveAllSubfoldersInfo(info);
				_ItemLoader.RemoveFolderInfo(info);
				_folders.RemoveItem(info);
				info.ClearData();
				info.IsDeleted = true;
			}
		}

		void RemoveStorageInfo(IOutlookStorageInfo item)
		{
			OutlookStorageInfo info = (OutlookStorageInfo)item;
			// Only a loaded storage has a top folder in the cache, so only then is its folder tree
			// removed.
			if (info.IsLoaded)
			{
				var root = _folders.GetItemById(info.GetSpecialFolderId(OutlookFolderType.TopFolder));
				RemoveFolderInfo(root);
			}
			_storages.RemoveItem(info);
			info.ClearData();
		}

		unsafe IOutlookFolderInfo OpenSpecialFolder(IOutlookStorageInfo storage, OutlookFolderType type, IMAPIFolder** ppFolder)
		{
			var folder = GetSpecialFolder(storage, type);
			if (folder != null)
			{
				return OpenFolder(folder, ppFolder);
			}
			return null;
		}

		unsafe IOutlookFolderInfo OpenSpecialFolder(IOutlookFolderInfo folder, OutlookFolderType type, IMAPIFolder** ppFolder)
		{
			// The storage is found from the folder's Store id.
			var storage = _storages.GetItemById(folder.Store);
			var subfolder = GetSpecialFolder(storage, type);
			if (subfolder != null)
			{
				return OpenFolder(subfolder, ppFolder);
			}
			return null;
		}

		void SaveNewMessages(IOutlookFolderInfo info)
		{
			List<OutlookItem> list = null;
			if (_unsavedItems.TryGetValue(info.Id, out list))
			{
				if (list.Count > 0)
				{
					if (DebugWriter.Level == LoggingLevel.Debug)
					{
						DebugWriter.Write("{0}: messages[{1}]", DebugWriter.GetPrefix(56), list.Count);
					}

					// The loop runs over a copy, so changes to the list during SaveChanges cannot
					// disturb it; the list is cleared only after every save returns, so a throwing
					// save leaves all items listed.
					var array = list.ToArray();
					{
						int index = 0;
						if (index < array.Length)
						{
							for ( ; index < array.Length; ++index)
							{
								array[index].SaveChanges(true);
							}
						}
					}
					list.Clear();
				}
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		bool FolderInSpecialFolder(IOutlookFolderInfo folder, OutlookFolderType type)
		{
			if (folder != null)
			{
				if (!folder.IsDeleted)
				{
					if (folder.Id != uint.MaxValue)
					{
						do
						{
							if (folder.ParentFolder != uint.MaxValue)
							{
								if (folder.FolderType == type)
								{
									return true;
								}
								folder = _folders.GetItemById(folder.ParentFolder);
							}
							else
								break;
						}
						while (folder != null);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Each child removal recurses through RemoveFolderInfo, so the whole subtree leaves the
		/// cache before the list is cleared; an unregistered item is skipped.
		/// </summary>
		void RemoveAllSubfoldersInfo(OutlookFolderInfo item)
		{
			if (item.Id != uint.MaxValue)
			{
				int i = 0;
				if (i < item.Subfolders.Count)
				{
					for ( ; i < item.Subfolders.Count; ++i)
					{
						RemoveFolderInfo(item.Subfolders[i]);
					}
				}
				item.Subfolders.Clear();
			}
		}

		/// <summary>
		/// Throws for a folder that is not in the cache; the new item gets the folder's ItemType
		/// and carries no data yet.
		/// </summary>
		OutlookItem CreateOutlookItem(IOutlookFolderInfo folder)
		{
			if (!ValidateFolder(folder))
			{
				throw new Exception("Invalid folder");
			}
			return OutlookItemLoader.CreateOutlookItem(_Logon, folder.ItemType, null);
		}

		/// <summary>
		/// Unlike GetFolderFromPath, this skips all cache lookups and opens or creates each level
		/// from the top folder, passing each result on as the next parent; pathType must cover
		/// every index.
		/// </summary>
		IOutlookFolderInfo CreateFolderFromPath(System.Collections.IList path, System.Collections.IList pathType, [MarshalAs(UnmanagedType.U1)] bool create)
		{
			IOutlookFolderInfo result = null;
			IOutlookStorageInfo storage = GetStorageFromPath(path);
			if (storage != null)
			{
				var root = GetSpecialFolder(storage, OutlookFolderType.TopFolder);
				if (root != null)
				{
					int index = 1;
					if (index < path.Count)
					{
						for ( ; index < path.Count; ++index)
						{
							var text = (string)path[index];
							result = CreateOpenFolderInfo(root, text, (OutlookItemType)pathType[index], create);
							root = result;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Same as CreateFolderFromPath, but takes names and item types from IOutlookPathItem
		/// elements.
		/// </summary>
		IOutlookFolderInfo CreateFolderFromFullPath(System.Collections.IList path, [MarshalAs(UnmanagedType.U1)] bool create)
		{
			IOutlookFolderInfo result = null;
			IOutlookStorageInfo storage = GetStorageFromFullPath(path);
			if (storage != null)
			{
				var root = GetSpecialFolder(storage, OutlookFolderType.TopFolder);
				if (root != null)
				{
					int index = 1;
					if (index < path.Count)
					{
						for ( ; index < path.Count; ++index)
						{
							var item = (IOutlookPathItem)path[index];
							result = CreateOpenFolderInfo(root, item.DisplayName, item.ItemType, create);
							root = result;
						}
					}
				}
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		bool GetCachedModeFlag(IOutlookStorageInfo info)
		{
			foreach (IOutlookService service in CurrentProfile.ExchangeServices)
			{
				if (service.SearchProvider(info.EntryHash) != null)
				{
					var provider = service.SearchSystemProvider();
					if (provider != null)
					{
						return (provider.ProfileConfigFlags & (0x100 | 0x80)) != 0;
					}
				}
			}
			return false;
		}

		void ValidateFolderArgument(IOutlookFolderInfo info)
		{
			if (!ValidateFolder(info))
			{
				throw new Exception("Invalid folder");
			}
		}

		void OnDispose()
		{
			this.Destroy();
		}

		void OnFinalize()
		{
			this.Destroy();
		}

		/// <summary>
		/// With true, runs Destroy and then disposes the native session even if Destroy throws;
		/// with false, runs only Destroy and leaves the session alone.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.OnDispose();
				}
				finally
				{
					((IDisposable)this._nativeSession).Dispose();
				}
			}
			else
			{
				this.OnFinalize();
			}
		}

		/// <summary>
		/// Stays non-null while the loader is live; Destroy treats null as already destroyed.
		/// </summary>
		internal OutlookLogon _Logon;
		internal OutlookItemLoader _ItemLoader;
		private bool _CreateSubfolder = false;
		private bool _ReloadStorages = false;
		/// <summary>
		/// Released in ClearData and disposed in Dispose(true).
		/// </summary>
		private readonly MapiSessionWrapper _nativeSession;
		/// <summary>
		/// Storage and folder caches, each looked up by Id, entry hash and path hash; Destroy
		/// releases both and sets them to null.
		/// </summary>
		private OutlookLoaderStorage<OutlookStorageInfo> _storages;
		private OutlookLoaderStorage<OutlookFolderInfo> _folders;
		/// <summary>
		/// Keyed by folder Id; AddUnsavedItems fills it, while SaveNewMessages and Reload empty it.
		/// </summary>
		private Dictionary<uint, List<OutlookItem>> _unsavedItems;
		/// <summary>
		/// Hold opened native objects; CloseAllStorages closes them, and ClearData also disposes
		/// them.
		/// </summary>
		private FolderCache _openFolders = null;
		private StoreCache _openStorages = null;
		private IOutlookStorageInfo _CurrentStorage = null;
		private IOutlookProfile _CurrentProfile = null;
		private IOutlookFolderInfo _PublicFolders = null;
		public static string PathSeparator = "≡";
		private static object namedPropertiesLock = new object();
		/// <summary>
		/// Shared by all loaders, with namedPropertiesLock as the lock object kept beside it.
		/// </summary>
		private static Dictionary<ulong, uint> namedProperties = new Dictionary<ulong, uint>();
	}
}
