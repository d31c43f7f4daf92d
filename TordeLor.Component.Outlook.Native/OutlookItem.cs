/*
 * Represents one mail item over a native MAPI property object held in _NativeObject, and caches
 * its folder ids, search key, attachments and categories in fields that load on first use. Folder
 * and account lookups turn numeric ids into info objects through the logon's folder loader, where
 * UInt32.MaxValue means no id. Setters that write native properties call CreateNative first, write
 * through Module1 and then raise IsDirty. Attachment and category edits change only the cached
 * lists and raise their own dirty flags, which also raise IsDirty. ReleaseInternalObject saves
 * when asked and connected, drops the caches and closes the native handle and message session;
 * ClearItemObjectData and Dispose both go through it.
 */
using System;
using System.Collections.Generic;
using TordeLor.Common;
using TordeLor.Engine;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    public partial class OutlookItem : OutlookItemNativeObject, IOutlookItem
    {
        public static unsafe char* ProcessedProp;

        internal bool _IsCategoriesDirty;

        internal bool _IsAttachmentsDirty;

        /// <summary>
        /// Set by the IsSubmit setter, so IsSubmit reads true whatever the native flags say until
        /// this is reset; saving sends the item while it is set.
        /// </summary>
        private bool _IsRequireSubmit;

        internal bool _IsClosed = false;
        internal Double _Date;
        internal OutlookImportance _Importance;

        /// <summary>
        /// UInt32.MaxValue means no folder was set on this object: ParentFolder then falls back to
        /// the id in _ItemInfo, while DeletedFolder has no fallback and reads null.
        /// </summary>
        internal UInt32 _ParentFolder = UInt32.MaxValue;
        internal UInt32 _DeletedFolder = UInt32.MaxValue;

        internal IOutlookItemInfo _ItemInfo;

        /// <summary>
        /// Closed and set to null in ReleaseInternalObject, whatever value releaseNative has.
        /// </summary>
        internal unsafe _MSGSESS* _MsgSession;
        internal uint _processedProp = 0;
        internal Byte[] _SearchKey;
        internal List<Guid> _ProcessedRules;
        internal List<IOutlookAttachment> _Attachments;
        internal List<String> _Categories;

        /// <summary>
        /// Created with the item and never replaced; ReleaseInternalObject releases it when
        /// releaseNative is true, and Dispose(true) disposes it.
        /// </summary>
        internal readonly MapiObjectHandle _NativeObject = new MapiObjectHandle();

        private bool _attachmentsLoaded = false;
        private bool _categoriesLoaded = false;

        bool _processedDeleted = false;

        OutlookItemType _ItemType = OutlookItemType.Message;

        OutlookItemProperties _ObjectProperties;
        /// <summary>
        /// Runs from Dispose(true). _Logon is cleared last because ReleaseInternalObject, reached
        /// through ClearItemObjectData, reads it to decide whether changes can still be saved.
        /// </summary>
        void CleanUp()
        {
            ClearItemObjectData();
            _Logon = null;
        }

       /// <summary>
       /// Runs from Dispose(false) with the same steps as CleanUp; the native handle object is not
       /// disposed on this path.
       /// </summary>
       void CleanUpFinal()
        {
            ClearItemObjectData();
            _Logon = null;
        }

       public virtual IOutlookItemInfo Info
       {
           get { return _ItemInfo; }
       }
       /// <summary>
       /// The locally set _ParentFolder wins; otherwise the id comes from _ItemInfo, and null is
       /// returned when neither gives a real id. Example: _ParentFolder is MaxValue and
       /// _ItemInfo.ParentFolder is 12, so folder 12 is fetched through the folder loader.
       /// </summary>
       public virtual IOutlookFolderInfo ParentFolder
        {
            get
            {
                uint num;
                if ((_ParentFolder != UInt32.MaxValue))
                {
                    num = _ParentFolder;
                }
                else
                {
                    IOutlookItemInfo item = _ItemInfo;
                    if (item == null)
                    {
                        return null;
                    }
                    num = item.ParentFolder;
                }
                if (num != UInt32.MaxValue)
                {
                    IOutlookFolderLoader loader = _Logon.FolderLoader;
                    return loader.GetFolderFromId(num);
                }
                return null;
            }
            // A null folder stores the MaxValue sentinel, so later reads fall back to _ItemInfo or
            // return null.
            set { _ParentFolder = (value != null ? value.Id : UInt32.MaxValue); }
        }

       public virtual IOutlookFolderInfo DeletedFolder
        {
            get
            {
                if ((_DeletedFolder != UInt32.MaxValue))
                {
                    IOutlookFolderLoader loader = _Logon.FolderLoader;
                    return loader.GetFolderFromId(_DeletedFolder);
                }
                return null;
            }
            set { _DeletedFolder = (value != null ? value.Id : UInt32.MaxValue); }
        }

        /// <summary>
        /// Compares the parent folder's store id with the store of each account in the current
        /// profile, in list order, and returns the first match; returns null with no parent folder,
        /// no accounts or no match.
        /// </summary>
        public virtual IOutlookAccountInfo Account
        {
            get
            {
                IOutlookFolderLoader folderLoader;
                IOutlookAccountInfo account;
                IOutlookStorageInfo store;
                IOutlookStorageInfo serviceStore;
                UInt32 firstFolderStore;
                IOutlookFolderInfo parentFolder = ParentFolder;
                if (parentFolder == null)
                {
                    return null;
                }
                folderLoader = _Logon.FolderLoader;
                List<IOutlookAccountInfo> accounts = folderLoader.CurrentProfile.Accounts;
                if (accounts.Count <= 0)
                {
                    return null;
                }
                firstFolderStore = parentFolder.Store;
                List<IOutlookAccountInfo>.Enumerator enumerator = accounts.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    account = enumerator.Current;
                    // An account with a storage entry hash is matched only through that hash; if
                    // the loader has no cached storage, one is built from the entry id. Such an
                    // account never reaches the service-hash check below, even when it does not
                    // match.
                    if (account.StorageEntryHash != 0)
                    {
                        store = folderLoader.GetStorageFromEntryHash(account.StorageEntryHash);
                        if (store == null)
                        {
                            store = folderLoader.CreateStorageInfo(account.StorageEntryId);
                            if (store == null)
                            {
                                continue;
                            }
                        }
                        if (firstFolderStore == store.Id)
                        {
                            return account;
                        }
                        continue;
                    }
                    // Only accounts without a storage hash are tried by service hash; an account
                    // with both hashes zero is skipped.
                    if (account.ServiceEntryHash != 0)
                    {
                        serviceStore = folderLoader.GetStorageFromServiceHash(account.ServiceEntryHash);
                        if ((serviceStore != null) && (firstFolderStore == serviceStore.Id))
                        {
                            return account;
                        }
                    }
                }
                return null;
            }
        }

        public virtual unsafe bool IsSent
        {
            // Sent means the Unsent flag is clear.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return (Flags & OutlookMessageFlags.Unsent) == 0; }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                CreateNative();
                OutlookMessageFlags flags = Flags;
                // Flags is written only when the computed value differs, so setting the state it
                // already has never marks the item dirty.
                OutlookMessageFlags flags2 = value ? (flags & ~(OutlookMessageFlags.Unsent)) : (flags | OutlookMessageFlags.Unsent);
                if (flags != flags2)
                {
                    Flags = flags2;
                }
            }
        }

        public virtual unsafe bool IsSubmit
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                CreateNative();
                // True when a submit was requested on this object or the native flags have Submit.
                return IsRequireSubmit || (Flags & OutlookMessageFlags.Submit) != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                CreateNative();
                IsRequireSubmit = value;
                IsDirty = true;
            }
        }

        public virtual bool IsRead
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return ((Flags & OutlookMessageFlags.Read) != 0); }
        }

        public virtual bool IsRequireSubmit
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _IsRequireSubmit; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _IsRequireSubmit = value; }
        }

        public virtual OutlookItemType ItemType
        {
            // The type from _ItemInfo wins whenever it is present; the locally stored _ItemType is
            // used only when there is no info object.
            get
            {
                IOutlookItemInfo info = _ItemInfo;
                if (info == null)
                {
                    return _ItemType;
                }
                return info.ItemType;
            }
            set { _ItemType = value; }
        }

        public virtual unsafe byte[] SearchKey
        {
            // Read once and cached in _SearchKey. A deleted item never opens its native object for
            // this: it reads only when a handle is already open, and otherwise returns null. After
            // a failed read the cache stays null, so the next access tries again.
            get
            {
                if (_SearchKey == null)
                {
                    if (IsDeleted)
                    {
                        if (_NativeObject.interface_ptr == null)
                        {
                            return null;
                        }
                    }
                    else
                    {
                        CreateNative();
                    }
                    // Module1.GetBinaryProp fills _SearchKey through the ref argument; a negative result
                    // counts as failure.
                    int num = Module1.GetBinaryProp((IMAPIProp*)_NativeObject.interface_ptr, 0x300b0102, ref _SearchKey);
                    if (num < 0)
                    {
                        if (DebugWriter.Level == LoggingLevel.Trace)
                        {
                            DebugWriter.Write("{0}: failed: get search key with code: [0x{1:X8}]", new object[] { DebugWriter.GetPrefix(0x1a), num });
                        }
                        _SearchKey = null;
                    }
                }
                return _SearchKey;
            }
        }

        public virtual unsafe Double Date
        {
            // Keeps the value in _Date as well as writing it to the native property, then marks
            // the item dirty.
            set
            {
                CreateNative();
                _Date = value;
                Module1.SetDateProp((IMAPIProp*)_NativeObject.interface_ptr, PR_CLIENT_SUBMIT_TIME, value);
                IsDirty = true;
            }
        }

        public virtual unsafe OutlookMessageFlags Flags
        {
            get { return ReadFlags(); }
            // Writes the flags straight to the native property, then marks the item dirty; a
            // negative result code is passed to DebugWriter.COMException with the value that was
            // being set.
            set
            {
                CreateNative();
                int num = Module1.SetLongProp((IMAPIProp*)_NativeObject.interface_ptr, PR_MESSAGE_FLAGS, (int)value);
                if (num < 0)
                {
                    DebugWriter.COMException("{0}: failed: set message flags[{1}] with code: [0x{2:X8}]", num, new object[] { DebugWriter.GetPrefix(0x19), (int)value, num });
                }
                IsDirty = true;
            }
        }

        public virtual IOutlookItemProperties ObjectProperties
        {
            // Built lazily around this item; ReleaseInternalObject sets it to null, so the next
            // read builds a new one.
            get
            {
                if (_ObjectProperties == null)
                {
                    _ObjectProperties = new OutlookItemProperties(this);
                }
                return _ObjectProperties;
            }
        }

        public virtual bool IsAttachmentsDirty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _IsAttachmentsDirty; }
            // Setting either value also raises IsDirty; ReleaseInternalObject clears the field
            // directly so that it leaves IsDirty alone.
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                _IsAttachmentsDirty = value;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Loads attachments first, hidden ones only when includeHidden is true, then returns the
        /// cached list through Utils.SafeGet.
        /// </summary>
        public virtual List<IOutlookAttachment> GetAttachments([MarshalAs(UnmanagedType.U1)] bool includeHidden)
        {
            CollectAllAttachments(includeHidden);
            return Utils.SafeGet<IOutlookAttachment>(ref _Attachments);
        }

        /// <summary>
        /// Loads every attachment, hidden ones included, so index counts them. -1 means the last
        /// one: with 3 attachments index becomes 2. When src already is that attachment it is
        /// returned unchanged; otherwise the slot is deleted and a new attachment built from src at
        /// the same index.
        /// </summary>
        public virtual unsafe IOutlookAttachment ReplaceAttachment(int index, IOutlookAttachment src)
        {
            CreateNative();
            CollectAllAttachments(true);
            if (index == -1)
            {
                index = _Attachments.Count - 1;
            }
            IOutlookAttachment item = _Attachments[index];
            if (item != src)
            {
                DeleteAttachment(index);
                item = CreateAttachment(index, src);
            }
            return item;
        }

        /// <summary>
        /// Indices count hidden attachments too, because the full list is loaded first.
        /// </summary>
        public virtual unsafe void DeleteAttachment(int index)
        {
            CreateNative();
            CollectAllAttachments(true);
            int errCode = 0;
            if (index == -1)
            {
                bool failed = false;
                List<IOutlookAttachment> attachments = _Attachments;
                if (attachments != null)
                {
                    // With index -1 every attachment is deleted, from the last down to the first:
                    // with 3 attachments the order is 2, 1, 0.
                    int attachIndex = attachments.Count - 1;
                    while (attachIndex >= 0)
                    {
                        errCode = DeleteAttachmentInternal(attachIndex);
                        // The first failure is logged with its index and stops the loop.
                        if (errCode < 0)
                        {
                            DebugWriter.COMException("{0}: failed: delete(1) attachment index[{1}] with code: [0x{2:X8}]", errCode, new object[] { DebugWriter.GetPrefix(0x13), attachIndex, errCode });
                            failed = true;
                            break;
                        }
                        attachIndex = attachIndex - 1;
                    }
                }
                // Only a complete pass returns here, with the attachments marked dirty.
                if (!failed)
                {
                    IsAttachmentsDirty = true;
                    return;
                }
            }
            errCode = DeleteAttachmentInternal(index);
            if (errCode < 0)
            {
                DebugWriter.COMException("{0}: failed: delete(2) attachment index [{1}] with code: [0x{2:X8}]", errCode, new object[] { DebugWriter.GetPrefix(0x13), index, errCode });
            }
            // The attachments are marked dirty whatever result code came back.
            IsAttachmentsDirty = true;
        }

        public virtual bool IsCategoriesDirty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _IsCategoriesDirty; }
            // Works like IsAttachmentsDirty: setting it also raises IsDirty.
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                _IsCategoriesDirty = value;
                IsDirty = true;
            }
        }

        public virtual List<String> Categories
        {
            // Returns the live cached list: changes made to it directly do not raise
            // IsCategoriesDirty, unlike changes made through the methods below.
            get
            {
                CollectAllCategories();
                return _Categories;
            }
        }

        /// <summary>
        /// -1 appends; any other index inserts before that position, e.g. ["A","B"] with index 0
        /// and "C" gives ["C","A","B"]. An index outside 0..Count throws from List.
        /// </summary>
        public virtual void CreateCategory(int index, string category)
        {
            CollectAllCategories();
            if (index == -1)
            {
                _Categories.Add(category);
            }
            else
            {
                _Categories.Insert(index, category);
            }
            IsCategoriesDirty = true;
        }

        /// <summary>
        /// -1 removes every category; any other index removes one entry and must be in range.
        /// </summary>
        public virtual void DeleteCategory(int index)
        {
            CollectAllCategories();
            if (index == -1)
            {
                _Categories.Clear();
            }
            else
            {
                _Categories.RemoveAt(index);
            }
            IsCategoriesDirty = true;
        }

        /// <summary>
        /// Has no -1 case: index must name an existing entry.
        /// </summary>
        public virtual void ReplaceCategory(int index, string category)
        {
            CollectAllCategories();
            _Categories[index] = category;
            IsCategoriesDirty = true;
        }

        /// <summary>
        /// Only sets the deletion flags on this object; nothing is removed from the store here.
        /// </summary>
        public virtual void Delete([MarshalAs(UnmanagedType.U1)] bool permanently)
        {
            IsDeleted = true;
            IsDeletedPermanently = permanently;
        }

        public override unsafe void ReleaseInternalObject([MarshalAs(UnmanagedType.U1)] bool saveChanges, [MarshalAs(UnmanagedType.U1)] bool releaseNative)
        {
            // When a logon exists but is disconnected, saving is skipped and false is passed on to
            // the attachments as well. With no logon at all, changes are still saved when asked.
            IOutlookLogon logon = _Logon;
            if ((logon != null) && !logon.IsConnected)
            {
                saveChanges = false;
            }
            else if (saveChanges)
            {
                // Saves before the cached categories, properties and attachments are dropped
                // below.
                SaveChanges(true);
            }
            _Categories = null;
            _ObjectProperties = null;
            // Attachments are released with the same saveChanges decision as the item.
            ReleaseInternalObjects<IOutlookAttachment>(_Attachments, saveChanges, true, true);
            _attachmentsLoaded = false;
            _IsAttachmentsDirty = false;
            if (releaseNative)
            {
                _NativeObject.Release();
            }
            _MSGSESS* messagePtr = _MsgSession;
            if ((messagePtr != null))
            {
                Module1.CloseIMsgSession(messagePtr);
                _MsgSession = null;
            }
        }

        /// <summary>
        /// Returns the object to a fresh Message state. The release, which saves by default, runs
        /// before the property container, internal object and search key are cleared.
        /// </summary>
        protected void ClearItemObjectData()
        {
            ItemType = OutlookItemType.Message;
            _ItemInfo = null;
            _ProcessedRules = null;
            _Date = 0;
            _Importance = OutlookImportance.Normal;
            _ParentFolder = UInt32.MaxValue;
            _DeletedFolder = UInt32.MaxValue;
            ReleaseInternalObject(true, true);
            var propContainer=_Properties;
            if (propContainer != null)
            {
                propContainer.Clear();
            }
            ClearObjectData();
            _InternalObject = null;
            _SearchKey = null;
            _processedProp = 0;
        }
        /// <summary>
        /// Uses the same fallback as ParentFolder but returns the raw id, or UInt32.MaxValue when
        /// there is none, without going through the folder loader.
        /// </summary>
        internal uint ParentFolderId
        {

            get
            {
                if (_ParentFolder != UInt32.MaxValue)
                {
                    return _ParentFolder;
                }
                IOutlookItemInfo info=_ItemInfo;
                if (info != null)
                {
                    return info.ParentFolder;
                }
                return UInt32.MaxValue;
             }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool explicitDisposing)
        {
            // On explicit disposal the native handle is disposed in finally, so it is disposed
            // even if cleanup throws; the finalizer path leaves the handle object alone.
            if (explicitDisposing)
            {
                try
                {
                    CleanUp();
                }
                finally
                {
                    _NativeObject.Dispose();
                }
            }
            else
            {
                CleanUpFinal();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // The finalizer path is no longer needed once cleanup has run explicitly.
            GC.SuppressFinalize(this);
        }
    }
}
