/*
 * Declares the interop contracts for an Outlook/MAPI layer. The contracts cover item and message
 * objects, rule groups, a logon that hands out folder, item and address loaders, folder and
 * storage navigation, property access, nickname-cache records, and a COM-visible native setup
 * entry point. Items form one inheritance chain: IOutlookObject gives dirty and deleted flags,
 * entry ids with hashes and a property container; IOutlookItemObject adds the owning logon and a
 * wrapped native object; IOutlookItem and then IOutlookMessage add mail data. IOutlookLogon is the
 * root, and each loader points back to it through its Logon property. Boolean members carry
 * MarshalAs(U1), so they cross the interop boundary as one byte and not as a four-byte BOOL.
 */
namespace TordeLor.Component.Outlook.Native {
    using TordeLor.Common;
    using TordeLor.Engine;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Adds to IOutlookObject a link back to the producing logon, rule data and a wrapped native
    /// object. The lifecycle members Close, SaveChanges, ReleaseInternalObject and
    /// UpdateInternalObject all act on that wrapped object.
    /// </summary>
    [Guid("DD841513-2C91-405B-8F76-2C0390BEDE90")]
    public interface IOutlookItemObject : IOutlookObject {
        IOutlookLogon Logon { get; }
        DataCollection RuleProperties { get; set; }
        object InternalObject { get; }
        IOutlookItem ParentItem { get; }

        void Close();
        void Delete();
        void SaveChanges([MarshalAs(UnmanagedType.U1)] bool keepOpen);
        /// <summary>
        /// The two flags are independent, and each is marshaled as a single byte, so a native
        /// implementer must read one byte per argument.
        /// </summary>
        void ReleaseInternalObject([MarshalAs(UnmanagedType.U1)] bool saveChanges, [MarshalAs(UnmanagedType.U1)] bool releaseNative);
        void UpdateInternalObject();
    }

    /// <summary>
    /// Declares Delete(bool) next to the parameterless Delete inherited from IOutlookItemObject, so
    /// an implementer must supply both overloads.
    /// </summary>
    [Guid("E6E6EEBC-DDD9-409C-BEEB-BE55028D11AC")]
    public interface IOutlookItem : IOutlookItemObject {
        IOutlookItemInfo Info { get; }
        IOutlookAccountInfo Account { get; }
        IOutlookFolderInfo ParentFolder { get; set; }
        IOutlookFolderInfo DeletedFolder { get; set; }
        List<Guid> ProcessedRules { get; set; }

        byte[] SearchKey { get; }


        #region PROPERTIES
        bool IsSent { [return: MarshalAs(UnmanagedType.U1)]get; [param: MarshalAs(UnmanagedType.U1)]set; }
        bool IsSubmit { [return: MarshalAs(UnmanagedType.U1)]get; [param: MarshalAs(UnmanagedType.U1)]set; }
        bool IsRead { [return: MarshalAs(UnmanagedType.U1)]get; [param: MarshalAs(UnmanagedType.U1)]set; }
        bool IsRequireSubmit { [return: MarshalAs(UnmanagedType.U1)]get; [param: MarshalAs(UnmanagedType.U1)]set; }
        /// <summary>
        /// Date uses double, the same type as IOutlookItemInfo.Date and IOutlookMessage.Received,
        /// so these three values share one time representation that this contract does not spell
        /// out.
        /// </summary>
        double Date { get; set; }
        OutlookMessageFlags Flags { get; set; }
        OutlookImportance Importance { get; set; }

        IOutlookItemProperties ObjectProperties { get; }
        #endregion

        #region ITEM TYPE REGION
        OutlookItemType ItemType { get; set; }
        #endregion

        // attachments region
        #region ATTACHMENTS REGION
        bool IsAttachmentsDirty { [return: MarshalAs(UnmanagedType.U1)]get; [param: MarshalAs(UnmanagedType.U1)]set; }

        List<IOutlookAttachment> GetAttachments([MarshalAs(UnmanagedType.U1)]bool hidden);
        /// <summary>
        /// Attachments are edited by position. Create and Replace take an index plus an attachment
        /// and return an IOutlookAttachment, while Delete takes only the index. Categories and
        /// recipients follow the same index-based pattern.
        /// </summary>
        IOutlookAttachment CreateAttachment(int index, IOutlookAttachment attachment);
        IOutlookAttachment ReplaceAttachment(int index, IOutlookAttachment attachment);
        void DeleteAttachment(int index);
        #endregion

        // categories region
        #region CATEGORIES REGION
        bool IsCategoriesDirty { [return: MarshalAs(UnmanagedType.U1)]get; [param: MarshalAs(UnmanagedType.U1)]set; }
        /// <summary>
        /// The whole list can be assigned, or single entries can be changed by index through the
        /// three methods below; IsCategoriesDirty is tracked apart from IsDirty.
        /// </summary>
        List<String> Categories { get; set; }

        void CreateCategory(int index, string category);
        void ReplaceCategory(int index, string category);
        void DeleteCategory(int index);
        #endregion

        // delete property region
        void DeleteProperty(uint id, string name);

        // delete region
        void Delete([MarshalAs(UnmanagedType.U1)]bool permanently);

        // clone region
        IOutlookItem Clone();
    }

    /// <summary>
    /// Lightweight description of an item. The parent folder is held as a UInt32, while
    /// IOutlookItem.ParentFolder is an IOutlookFolderInfo. GetItemsInfo returns these records, and
    /// OpenItem(IOutlookItemInfo) takes one.
    /// </summary>
    [Guid("7BB8D313-E1F0-4518-AC55-1E8CD945BEFB")]
    public interface IOutlookItemInfo : IOutlookObject {
        /// <summary>
        /// Has the same type as the id taken by IOutlookFolderLoader.GetFolderFromId.
        /// </summary>
        UInt32 ParentFolder { get; set; }
        double Date { get; set; }
        OutlookMessageFlags Flags { get; set; }
        OutlookItemType ItemType { get; set; }
        object NativeItemObject { get; set; }

        IOutlookItemInfo Clone();
    }


    /// <summary>
    /// Mail item. The body can be read or set as plain text, as HTML or as a MIME DataStream, while
    /// BodyType can only be read.
    /// </summary>
    [Guid("F1E13C7A-1113-473C-A1C1-AAB0BDEC1D9B")]
    public interface IOutlookMessage : IOutlookItem {
        #region BODY PROPERTIES REGION
        string BodyText { get; set; }
        string BodyHtml { get; set; }
        /// <summary>
        /// DataStream is also the type produced by IOutlookItemLoader.CreateMsgFromItem and
        /// consumed by CreateItemFromMsg.
        /// </summary>
        DataStream Mime { get; set; }
        OutlookBodyType BodyType { get; }
        #endregion

        #region ADDRESSES PROPERTIES REGION
        /// <summary>
        /// Tracks edits to recipients separately from IsDirty, IsAttachmentsDirty and
        /// IsCategoriesDirty.
        /// </summary>
        bool IsRecipientsDirty { [return: MarshalAs(UnmanagedType.U1)]get; [param: MarshalAs(UnmanagedType.U1)]set; }
        IOutlookAddress From { get; set; }
        IOutlookAddress Sender { get; set; }
        double Received { get; set; }
        bool IsSecure { [return: MarshalAs(UnmanagedType.U1)]get; }
        #endregion

        #region ADDRESSES REGION
        /// <summary>
        /// Each recipient kind has its own list. The single-recipient methods below pair every
        /// index with an OutlookAddressType argument.
        /// </summary>
        List<IOutlookAddress> To { get; set; }
        List<IOutlookAddress> Cc { get; set; }
        List<IOutlookAddress> Bcc { get; set; }
        List<IOutlookAddress> ReplyTo { get; set; }

        // CRUD recipients region
        IOutlookAddress CreateRecipient(int index, OutlookAddressType type, IOutlookAddress address);
        void DeleteRecipient(int index, OutlookAddressType type);
        IOutlookAddress ReplaceRecipient(int index, OutlookAddressType type, IOutlookAddress address);
        #endregion

        #region SPECIAL METHODS REGION
        void CopyPropertiesTo(IOutlookMessage dest);
        #endregion
    }


    /// <summary>
    /// DefaultMember("Item") names the IList indexer as the default member for reflection-based and
    /// late-bound callers.
    /// </summary>
    [Guid("FD18DE9C-89F8-4458-BD34-F337878FABD7")]
    [DefaultMember("Item")]
    public interface IOutlookGroupList : ICollection<IOutlookGroup>, IList<IOutlookGroup> {
        void UpdateGroup(IOutlookGroup group);
        /// <summary>
        /// Looks a group up by Guid, the same type as IOutlookPersist.Id, which each IOutlookGroup
        /// inherits.
        /// </summary>
        IOutlookGroup GetGroup(Guid id);
        IOutlookGroupList Clone();
    }

    /// <summary>
    /// Rule group that is saved and loaded by path through IOutlookPersist. ManualFlags shares its
    /// type with the flags taken by IOutlookNativeSetup.EditMenu and returned by GetGroupPlacement.
    /// </summary>
    [Guid("E8550248-2541-47D4-A89D-C9D74D6CDAA8")]
    public interface IOutlookGroup : IOutlookPersist {
        #region PROPERTIES
        int Index { get; set; }
        int ExecutionCount { get; set; }
        bool IsEnabled { [return: MarshalAs(UnmanagedType.U1)]get; [param: MarshalAs(UnmanagedType.U1)]set; }
        /// <summary>
        /// IsChanged is a flag of its own; this interface does not tie it to IsEnabled or to any
        /// other member.
        /// </summary>
        bool IsChanged { [return: MarshalAs(UnmanagedType.U1)]get; [param: MarshalAs(UnmanagedType.U1)]set; }
        string Description { get; set; }
        IOutlookRuleList Rules { get; set; }
        IOutlookTriggerList Triggers { get; set; }
        OutlookManualFlags ManualFlags { get; set; }
        #endregion

        IOutlookGroup Clone();
    }

    /// <summary>
    /// Root session object and IDisposable. It exposes the three loaders, the raw session and
    /// address-book objects, a factory, profile data and connection state.
    /// </summary>
    [Guid("1BE864B7-1BC2-4200-AA31-E365540BFAFA")]
    public interface IOutlookLogon : IDisposable {
        #region ROOT INTEFACES PROPERTIES
        IOutlookFolderLoader FolderLoader { get; }
        IOutlookItemLoader ItemLoader { get; }
        IOutlookAddressLoader AddressLoader { get; }
        // Loaders finalization
        void FinalizeLoaders();
        #endregion

        #region OUTLOOK'S OBJECTS ACCESSORS
        /// <summary>
        /// Typed as object, so callers cast to the concrete native type; the full Initialize
        /// overload takes values of the same two kinds.
        /// </summary>
        object AddrBook { get; }
        object Session { get; }
        #endregion

        #region FACTORY
        /// <summary>
        /// Returns an untyped object, and OutlookObjectType chooses what is created.
        /// </summary>
        object CreateObject(OutlookObjectType Type);
        #endregion

        #region INITIALIZE CONTROL
        /// <summary>
        /// Three overloads: a full form with profile, callback, session, address book,
        /// default-logon flag and version; one taking an existing IOutlookLogon; and one taking
        /// only a profile name. Each reports success as a one-byte bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]bool Initialize(string profile, object callback, object session, object addrbook, [MarshalAs(UnmanagedType.U1)]bool logonDefault, OutlookVersion version);
        [return: MarshalAs(UnmanagedType.U1)]bool Initialize(IOutlookLogon logon);
        [return: MarshalAs(UnmanagedType.U1)]bool Initialize(string profile);
        #endregion

        #region ADVANCED INITIALIZATION METHODS
        /// <summary>
        /// InitializeMAPI and UninitializeMAPI are declared as a pair of matching calls.
        /// </summary>
        void InitializeMAPI();
        void UninitializeMAPI();
        void RefreshRemoteHeaders();
        #endregion

        #region LISTBOXES PROPERTIES
        List<String> Profiles { get; }
        List<String> EmailAccounts { get; }
        List<IOutlookCategory> Categories { get; set; }
        #endregion

        #region CHECK NAMES
        /// <summary>
        /// Takes and returns arrays of IOutlookCheckEmail, with dialog text arguments and an owner
        /// window handle passed as IntPtr, the same handle convention used by IOutlookNativeSetup.
        /// </summary>
        IOutlookCheckEmail[] EditCheckEmails(IOutlookCheckEmail[] items, string mode, string caption, string newEntryTitle, string destWellsTitle, IntPtr parentWindow);
        #endregion

        #region PROFILE
        /// <summary>
        /// This property is a string name; GetProfile turns a name into the IOutlookProfile object
        /// that IOutlookFolderLoader.CurrentProfile exposes.
        /// </summary>
        string CurrentProfile { get; }
        string DefaultProfile { get; }
        IOutlookProfile GetProfile(string name);
        IOutlookProfileInfo GetProfileInfo();
        #endregion

        bool IsConnected { [return: MarshalAs(UnmanagedType.U1)]get; }
        bool IsOutlookMode { [return: MarshalAs(UnmanagedType.U1)]get; }
        OutlookVersion Version { get; }
    }

    /// <summary>
    /// Locates and manages folders and storages. Each can be found by UInt32 id, by IList path or
    /// full path, by UInt64 entry hash, by raw byte[] id or by check item; folders can also be
    /// found by path hash, and storages by name or by service.
    /// </summary>
    [Guid("B009D83A-36B8-40E7-A448-5306D5F61CC3")]
    public interface IOutlookFolderLoader {
        IOutlookLogon Logon { get; }
        IOutlookStorageInfo CurrentStorage { get; set; }
        IOutlookStorageInfo DefaultStorage { get; }
        IOutlookProfile CurrentProfile { get; }
        IOutlookFolderInfo PublicFolders { get; }

        #region FOLDER METHODS
        IOutlookFolderInfo GetSpecialFolder(IOutlookStorageInfo storage, OutlookFolderType folderType);
        [return: MarshalAs(UnmanagedType.U1)]bool ValidateItemCheck(IOutlookCheckItem item);
        [return: MarshalAs(UnmanagedType.U1)]bool ValidateFolder(IOutlookFolderInfo info);
        [return: MarshalAs(UnmanagedType.U1)]bool ValidateStorage(IOutlookStorageInfo info);
        IOutlookFolderInfo GetFolderFromId(UInt32 id);
        /// <summary>
        /// The path and item-type lists are non-generic IList, so the signature does not fix their
        /// element types. The create flag is passed through as one byte; GetFolderFromFullPath
        /// drops the item-type list.
        /// </summary>
        IOutlookFolderInfo GetFolderFromPath(IList path, IList itemType, [MarshalAs(UnmanagedType.U1)]bool create);
        IOutlookFolderInfo GetFolderFromFullPath(IList path, [MarshalAs(UnmanagedType.U1)]bool create);
        IOutlookFolderInfo CreateFolderInfo(byte[] folderId);
        IOutlookFolderInfo GetFolderFromCheck(IOutlookCheckItem item);
        IOutlookCheckItem CreateCheckItemFromFolder(IOutlookFolderInfo info);
        /// <summary>
        /// The UInt64 hashes match IOutlookObject.EntryHash and IOutlookPathItem.PathHash by type.
        /// </summary>
        IOutlookFolderInfo GetFolderFromEntryHash(UInt64 hash);
        IOutlookFolderInfo GetFolderFromPathHash(UInt64 hash);
        #endregion

        #region STORAGE METHODS
        IOutlookStorageInfo GetStorageFromId(UInt32 id);
        IOutlookStorageInfo GetStorageFromPath(IList path);
        IOutlookStorageInfo GetStorageFromFullPath(IList path);
        IOutlookStorageInfo GetStorageFromEntryHash(UInt64 hash);
        /// <summary>
        /// uniqueId is UInt16, the same type as IOutlookPathItem.UniqueId. The retry count exists
        /// only on this single-result form; GetStoragesByName returns every match as a list.
        /// </summary>
        IOutlookStorageInfo GetStorageByName(string name, UInt16 uniqueId, int retry);
        List<IOutlookStorageInfo> GetStoragesByName(string name, UInt16 uniqueId);
        IOutlookStorageInfo CreateStorageInfo(byte[] storageId);
        IOutlookStorageInfo GetStorageFromCheck(IOutlookCheckItem item);
        IOutlookCheckItem CreateCheckItemFromStore(IOutlookStorageInfo info);

        /// <summary>
        /// Storage lookup by service id, either raw or hashed. The hash is UInt64, like the one
        /// taken by IOutlookProfile.SearchService.
        /// </summary>
        IOutlookStorageInfo GetStorageFromService(byte[] serviceId);
        IOutlookStorageInfo GetStorageFromServiceHash(UInt64 hash);
        #endregion

        #region ADDRESS LIST METHODS
        IOutlookAddressCollection GetSubGroups(IOutlookFolderInfo folder);
        IOutlookAddress GetAddressFromCheck(IOutlookCheckItem item);
        #endregion

        #region EXTRA METHODS
        IOutlookFolderInfo GetParentFolder(IOutlookFolderInfo info);
        List<IOutlookFolderInfo> GetFoldersPath(IOutlookFolderInfo info);
        #endregion

        #region ITEM METHODS
        IOutlookItemInfo CreateItemInfo(IOutlookFolderInfo info, byte[] messageId);
        IOutlookItem CreateNewItem(IOutlookFolderInfo info);
        #endregion

        #region FOLDER/STORAGE COLLECTIONS
        /// <summary>
        /// forceValidate crosses as one byte, like the other flags on this interface.
        /// </summary>
        List<IOutlookStorageInfo> GetAllStorages([MarshalAs(UnmanagedType.U1)]bool forceValidate);
        IOutlookFolderCollection GetRootFolders(IOutlookStorageInfo store);
        IOutlookFolderCollection GetSubFolders(IOutlookFolderInfo folder);
        #endregion

        #region OPEN FOLDER/STORAGE
        /// <summary>
        /// Two overloads open a folder below either an existing folder or a storage, taking the
        /// same path, type and create arguments as GetFolderFromPath.
        /// </summary>
        IOutlookFolderInfo CreateOpenFolderInfo(IOutlookFolderInfo folder, IList path, IList type, [MarshalAs(UnmanagedType.U1)]bool create);
        IOutlookFolderInfo CreateOpenFolderInfo(IOutlookStorageInfo storage, IList path, IList type, [MarshalAs(UnmanagedType.U1)]bool create);
        IOutlookStorageInfo CreateOpenStorageInfo(string name, string path, string password, [MarshalAs(UnmanagedType.U1)]bool unicode);
        #endregion

        #region FOLDER/STORAGE SIZE/ITEM COUNTERS
        /// <summary>
        /// Counts are UInt32 and sizes are UInt64. The folder forms take a flag for whether
        /// subfolders are included.
        /// </summary>
        UInt32 GetStorageItemsCount(IOutlookStorageInfo storage);
        UInt64 GetStorageItemsSize(IOutlookStorageInfo storage);
        UInt32 GetFolderItemsCount(IOutlookFolderInfo folder, [MarshalAs(UnmanagedType.U1)]bool subfolders);
        UInt64 GetFolderItemsSize(IOutlookFolderInfo folder, [MarshalAs(UnmanagedType.U1)]bool subfolders);
        #endregion

        #region STORE RELATED METHODS
        IOutlookAccountInfo GetStorageAccount(IOutlookStorageInfo storage);
        #endregion

        #region COPY METHODS
        /// <summary>
        /// One method covers both copy and move, selected by moveItems.
        /// </summary>
        void CopyItem(IOutlookItem message, IOutlookFolderInfo destination, [MarshalAs(UnmanagedType.U1)]bool moveItems);
        void CopyItems(IOutlookFolderInfo source, IOutlookFolderInfo destination, [MarshalAs(UnmanagedType.U1)]bool moveItems);
        #endregion

        #region EVENTS
        /// <summary>
        /// Takes the same OutlookStorageEvent type as IOutlookNativeSetup.OnStorageEvent, with raw
        /// byte[] ids for the storage and the folders affected.
        /// </summary>
        void ReloadFolders(byte[] storageId, List<byte[]> folders, OutlookStorageEvent eventType);
        #endregion

        #region SPECIAL METHODS REGION
        [return: MarshalAs(UnmanagedType.U1)]bool IsSubfolderOf(IOutlookFolderInfo folder, IOutlookFolderInfo parent);
        [return: MarshalAs(UnmanagedType.U1)]bool IsSubfolderOfType(IOutlookFolderInfo folder, OutlookFolderType type);
        void DeleteFolder(IOutlookFolderInfo folder, [MarshalAs(UnmanagedType.U1)]bool permanent);

        #region EDITOR STORAGE SUBSET
        /// <summary>
        /// Editor-only storage operations. RemoveStorage reports its outcome as a string, not as a
        /// bool.
        /// </summary>
        string RemoveStorage(IOutlookStorageInfo storage);
        IOutlookFolderCollection GetStorageSubfolders(IOutlookStorageInfo storage);
        string GetStorageFilename(IOutlookStorageInfo storage);
        [return: MarshalAs(UnmanagedType.U1)]bool GetStorageUnicodeFlag(IOutlookStorageInfo storage);
        void SetStorageOnlineMode(IOutlookStorageInfo storage, [MarshalAs(UnmanagedType.U1)]bool onlineMode);

        /// <summary>
        /// Categories are read and written per storage, using the same IOutlookCategory type as
        /// IOutlookLogon.Categories.
        /// </summary>
        List<IOutlookCategory> GetStorageCategories(IOutlookStorageInfo storage);
        void SetStorageCategories(IOutlookStorageInfo storage, List<IOutlookCategory> categories);

        IOutlookNicknameCache GetStorageNicknameCache(IOutlookStorageInfo storage);
        void SetStorageNicknameCache(IOutlookStorageInfo storage, IOutlookNicknameCache nkCache);
        #endregion

        #region CLEANER
        /// <summary>
        /// Bulk cleanup calls. DeleteAllFolders takes both a storage and a folder.
        /// </summary>
        void CloseAllStorages();
        void DeleteAllFolders(IOutlookStorageInfo storage, IOutlookFolderInfo folder);
        #endregion

        #region EXTRA METHODS
        void Reload();
        void Destroy();
        #endregion
        #endregion
    }

    /// <summary>
    /// Reads, creates, copies, deletes, converts and sends items, and keeps an internal item cache;
    /// it points back to its logon like the other loaders.
    /// </summary>
    [Guid("AE562BB4-526A-49D0-88F7-2780058D231F")]
    public interface IOutlookItemLoader {
        IOutlookLogon Logon { get; }

        #region ITEM COLLECTIONS
        /// <summary>
        /// Both take the same restriction and folder; one returns lightweight IOutlookItemInfo
        /// records, the other full IOutlookItem objects.
        /// </summary>
        List<IOutlookItemInfo> GetItemsInfo(IOutlookRestriction restriction, IOutlookFolderInfo info);
        List<IOutlookItem> GetItems(IOutlookRestriction restriction, IOutlookFolderInfo info);
        #endregion

        #region LOAD/CREATE ITEM
        /// <summary>
        /// An item can be opened from a raw entry id plus an item type, or from an
        /// IOutlookItemInfo.
        /// </summary>
        IOutlookItem OpenItem(byte[] entryId, OutlookItemType type);
        IOutlookItem OpenItem(IOutlookItemInfo info);
        IOutlookItem CreateItem(IOutlookFolderInfo parent, IOutlookItem src);
        /// <summary>
        /// createNative crosses as a single byte.
        /// </summary>
        IOutlookItem AddItem(IOutlookItem item, [MarshalAs(UnmanagedType.U1)]bool createNative);
        #endregion

        #region DELETE ITEM(S)
        /// <summary>
        /// Takes an explicit deleted-items folder along with the permanent flag, which matches the
        /// settable IOutlookItem.DeletedFolder.
        /// </summary>
        void DeleteItem(IOutlookItem item, IOutlookFolderInfo deletedFolder, [MarshalAs(UnmanagedType.U1)]bool permanent);
        void DeleteAllItems(IOutlookFolderInfo parent, [MarshalAs(UnmanagedType.U1)]bool permanent);
        #endregion

        #region COPY/REPLACE
        IOutlookItem CreateCopy(IOutlookItem src);
        IOutlookItem ReplaceItem(IOutlookFolderInfo parent, IOutlookItem oldItem, IOutlookItem newItem);
        #endregion

        #region CONVERT MESSAGE
        /// <summary>
        /// CreateMsgFromItem and CreateItemFromMsg convert in opposite directions through
        /// DataStream. The unicode flag appears only on export.
        /// </summary>
        DataStream CreateMsgFromItem(IOutlookItem item, [MarshalAs(UnmanagedType.U1)]bool unicode);
        void CreateItemFromMsg(IOutlookItem item, DataStream messageData);
        #endregion

        #region INTERNAL ITEM CACHE
        /// <summary>
        /// Membership query plus add and remove for the loader's internal item cache.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]bool IsInternalItem(IOutlookItem item);
        void AddInternalItem(IOutlookItem item);
        void RemoveInternalItem(IOutlookItem item);
        #endregion

        #region EVENTS
        void AbortSubmit(IOutlookItem item);
        void FreeItem(IOutlookItem item);
        #endregion

        #region SPECIAL METHODS
        /// <summary>
        /// Sending takes an explicit account, of the same type as IOutlookItem.Account.
        /// </summary>
        void SendItem(IOutlookItem item, IOutlookAccountInfo account);

        void Close();
        void Destroy();
        #endregion
    }

    /// <summary>
    /// Property access for one item. Values are read by name as strings, while inserts and
    /// replacements use BaseObject keys and values held in ObjectDictionary.
    /// </summary>
    [Guid("5D76F606-A3AF-4952-94F0-A4D1DD17BA31")]
    public interface IOutlookItemProperties {
        BaseObjectDictionaryList ObjectDictionary { get; }

        string GetStringValue(string name);
        void SetStringValue(string name, BaseObject value);

        /// <summary>
        /// The delete methods take a key or a position; removeDictionary is a single-byte flag
        /// passed alongside.
        /// </summary>
        void Delete(BaseObject key, [MarshalAs(UnmanagedType.U1)]bool removeDictionary);
        void DeleteAt(int index, [MarshalAs(UnmanagedType.U1)]bool removeDictionary);
        BaseObject Insert(BaseObject key, BaseObject value);
        BaseObject Replace(BaseObject key, BaseObject value);

        void LoadAll();
        void LoadNames();
    }

    #region NICKNAME CACHE INTERFACES
    /// <summary>
    /// Nickname cache for a storage. It holds header fields, a file name, an owning storage and an
    /// entry id, plus the item list.
    /// </summary>
    [Guid("961F5840-E0F7-466A-ADF3-77582660795D")]
    public interface IOutlookNicknameCache {
        string Filename { get; set; }
        IOutlookStorageInfo Storage { get; set; }
        byte[] EntryId { get; set; }

        UInt32 Metadata { get; set; }
        UInt32 MajorVersion { get; set; }
        UInt32 MinorVersion { get; set; }
        byte[] ExtraInformation { get; set; }
        UInt32 Reserved1 { get; set; }
        UInt32 Reserved2 { get; set; }

        List<IOutlookNicknameItem> Items { get; }
    }

    /// <summary>
    /// One nickname record with display and address strings, numeric type and weight fields, raw
    /// ids, and a list of custom property values.
    /// </summary>
    [Guid("88A9BA7C-CDC5-44D6-AAF5-0A88FD790DA5")]
    public interface IOutlookNicknameItem {
        string NickName { get; set; }
        string DisplayName { get; set; }
        string EmailAddress { get; set; }
        string SMTPAddress { get; set; }
        string Addrtype { get; set; }
        string DropDownDisplayName { get; set; }
        int ObjectType { get; set; }
        int DisplayType { get; set; }
        int Weight { get; set; }
        bool NewNickname { [return: MarshalAs(UnmanagedType.U1)]get; [param: MarshalAs(UnmanagedType.U1)]set; }
        byte[] EntryId { get; set; }
        byte[] SearchKey { get; set; }

        List<IOutlookPropertyValue> CustomProperties { get; }
    }
    #endregion NICKNAME CACHE INTERFACES

    /// <summary>
    /// COM-visible and IUnknown-based, so native callers reach these methods by vtable position in
    /// declaration order. Reordering or inserting members breaks existing native clients.
    /// </summary>
    [ComVisible(true)]
    [Guid("E65B13C3-977B-458a-8B84-748DD5035C3C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOutlookNativeSetup {
        /// <summary>
        /// The callback, session and address book cross as raw IUnknown pointers; the language
        /// value is a plain int.
        /// </summary>
        void Initialize(OutlookVersion outlookVersion, string profile, [MarshalAs(UnmanagedType.IUnknown)]object nativeCallback, [MarshalAs(UnmanagedType.IUnknown)]object session, [MarshalAs(UnmanagedType.IUnknown)]object addrbook, int language);
        void EditOptions(IntPtr parentWindow);
        [return: MarshalAs(UnmanagedType.U1)]bool EditMenu(OutlookManualFlags flags, IntPtr parentWindow);
        void ShowAboutDialog(IntPtr parentWindow);
        Guid EditQuickText(OutlookManualFlags flags, IntPtr parentWindow);
        void LoadSettings(string path);
        OutlookManualFlags GetGroupPlacement(Guid group);
        /// <summary>
        /// Runs groups for one message. It receives raw folder and message ids, a rule data blob
        /// and the native message as an IUnknown pointer.
        /// </summary>
        void AutoRunGroups(byte[] folderId, byte[] messageId, byte[] rulesData, [MarshalAs(UnmanagedType.IUnknown)]object nativeMessage, OutlookMessageAction source);
        /// <summary>
        /// Takes an execution context of the kind returned by CreateExecutionContext, and reports
        /// success as one byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]bool ExecuteContext(IOutlookExecutionContext context, OutlookManualFlags flags, IntPtr parentWindow);
        void OnStorageEvent(byte[] storageId, byte[] folderId, byte[] messageId, OutlookStorageEvent @event);
        void Destroy();
        IOutlookExecutionContext CreateExecutionContext();
        IOutlookPropertyPage CreatePropertyPage();
    }

    /// <summary>
    /// Base of the item hierarchy, and disposable. EntryId and LongEntryId can be set, while their
    /// UInt64 hashes can only be read.
    /// </summary>
    [Guid("EC3437FE-5C6E-4C06-BA5D-67E2BA6D61E7")]
    public interface IOutlookObject : IDisposable {
        bool IsDirty { [return: MarshalAs(UnmanagedType.U1)]get; [param: MarshalAs(UnmanagedType.U1)]set; }
        bool IsDeleted { [return: MarshalAs(UnmanagedType.U1)]get; [param: MarshalAs(UnmanagedType.U1)]set; }
        bool IsDeletedPermanently { [return: MarshalAs(UnmanagedType.U1)]get; [param: MarshalAs(UnmanagedType.U1)]set; }
        bool IsNativeEmpty { [return: MarshalAs(UnmanagedType.U1)]get; }
        /// <summary>
        /// Typed as ValueType, so the value arrives boxed and the caller must unbox it to a
        /// concrete type that this signature does not name.
        /// </summary>
        ValueType LastModificationTime { get; }
        UInt32 Size { get; }
        byte[] EntryId { get; set; }
        UInt64 EntryHash { get; }
        byte[] LongEntryId { get; set; }
        UInt64 LongEntryHash { get; }
        IOutlookPropertyContainer Properties { get; }

        void ClearObjectData();
        void CloneObject(IOutlookObject obj);
    }

    /// <summary>
    /// Mix-in that exposes an array of checked e-mail entries, the same element type
    /// EditCheckEmails edits.
    /// </summary>
    [Guid("97533E75-2D81-495C-B90A-F5DEBB5C0AF8")]
    public interface IOutlookObjectWithEmails {
        IOutlookCheckEmail[] Emails { get; set; }
    }

    [Guid("673B4A82-488A-4C40-8964-9246C9F595D3")]
    public interface IOutlookObjectWithFolders {
        IOutlookCheckItem[] Folders { get; set; }
    }

    /// <summary>
    /// Node in a folder path tree. Parent is read-only, and PathHash and DisplayPathHash can only
    /// be read while their names can be set.
    /// </summary>
    [Guid("042B43A5-B924-46C3-B04A-67B8C620D7F8")]
    public interface IOutlookPathItem {
        string PathName { get; set; }
        UInt64 PathHash { get; }
        string DisplayName { get; set; }
        UInt64 DisplayPathHash { get; }
        UInt16 UniqueId { get; set; }
        OutlookFolderType FolderType { get; set; }
        OutlookItemType ItemType { get; set; }
        IOutlookPathItem Parent { get; }
    }

    /// <summary>
    /// Objects identified by Guid and name that save to and load from a path.
    /// </summary>
    [Guid("A9A7FBAE-B7A6-4E9B-B08F-BF500B9A09A0")]
    public interface IOutlookPersist {
        IOutlookLogon Logon { get; }
        Guid Id { get; set; }
        string Name { get; set; }

        void Load(string path);
        void Save(string path);
    }

    /// <summary>
    /// Profile contents. Services, ExchangeServices and PstServices are three separate read-only
    /// lists, and SearchService finds a service by UInt64 hash.
    /// </summary>
    [Guid("254B1B7A-0D46-43BE-936E-A7D40BCB99ED")]
    public interface IOutlookProfile {
        string Name { get; set; }
        List<IOutlookService> Services { get; }
        List<IOutlookService> ExchangeServices { get; }
        List<IOutlookService> PstServices { get; }
        List<IOutlookAccountInfo> Accounts { get; }

        IOutlookService SearchService(UInt64 uidHash);
        void RemoveService(IOutlookService service);
        IOutlookService GetDefaultExchangeService();
        IOutlookService SearchPstFile(string filename);
        IOutlookService CreatePstFile(string displayName, string password, string filename);
    }

    /// <summary>
    /// Read-only identity and server data for the current profile, as returned by
    /// IOutlookLogon.GetProfileInfo.
    /// </summary>
    [Guid("1D1A49A9-8B5A-492A-96DF-53ED9E9D6170")]
    public interface IOutlookProfileInfo {
        byte[] EntryId { get; }
        string DisplayName { get; }
        string ProfileName { get; }
        string ProfileUser { get; }
        string HomeServer { get; }
        string HomeServerDN { get; }
        string UnresolvedName { get; }
        string UnresolvedServer { get; }
    }

    /// <summary>
    /// A single property identified by a UInt32 tag. Set and Init each accept binary, int or string
    /// values, and Init also accepts another IOutlookProperty.
    /// </summary>
    [Guid("19193AA8-0A9F-468C-BA64-E7F00290BC42")]
    public interface IOutlookProperty {
        UInt32 Tag { get; set; }
        bool IsDirty { [return: MarshalAs(UnmanagedType.U1)]get; [param: MarshalAs(UnmanagedType.U1)]set; }
        bool IsInitialized { [return: MarshalAs(UnmanagedType.U1)]get; [param: MarshalAs(UnmanagedType.U1)]set; }
        int LastError { get; set; }
        bool IsEmpty { [return: MarshalAs(UnmanagedType.U1)]get; }
        string CurrentString { get; }
        int CurrentLong { get; }
        byte[] CurrentBinary { get; }

        void Set(byte[] value);
        void Set(int value);
        void Set(string value);
        void Init(IOutlookProperty value);
        void Init(byte[] value);
        void Init(int value);
        void Init(string value);
        /// <summary>
        /// The Get methods take the owning container, while the Current properties take none; each
        /// ChangeCurrent method returns a value of the same type it was given.
        /// </summary>
        string GetString(IOutlookPropertyContainer parent);
        string ChangeCurrentString(string value);
        int GetLong(IOutlookPropertyContainer parent);
        int ChangeCurrentLong(int value);
        byte[] GetBinary(IOutlookPropertyContainer parent);
        byte[] ChangeCurrentBinary(byte[] value);
        /// <summary>
        /// Copies into another container under a tag that may differ from this one, and returns the
        /// resulting property.
        /// </summary>
        IOutlookProperty CopyTo(IOutlookPropertyContainer targetProps, UInt32 targetTag);
    }
}
