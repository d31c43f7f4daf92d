/*
 * Native add-in stand-in: folders and stores of the MAPI stand-in's store as IRJ objects, and a
 * folder's permissions. A permission is a row of its folder's ACL: changing it changes the folder
 * at once, as deleting it or inserting one into the folder's list does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mapi;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;

namespace Addin
{
    /// <summary>The property container part of a store or folder: its MAPI properties by tag.</summary>
    public abstract class MapiContainer : PersistObject, IRJPropertyContainer
    {
        internal readonly SessionManager manager;
        internal readonly MapiObject target;

        internal MapiContainer(SessionManager manager, MapiObject target)
        {
            this.manager = manager;
            this.target = target;
        }

        public IRJSessionManager SessionManager { get { return manager; } }
        public byte[] EntryId { get { return target.EntryId; } }
        public string Name { get { return (string)target.Get(Tag.PR_DISPLAY_NAME); } }
        public void CopyTo(IRJPropertyContainer pItem) { throw NotServed(); }
        public IRJPropertyContainer Clone() { throw NotServed(); }
        public bool IsNativeEmpty { get { return false; } }
        public object Native { get { throw NotServed(); } set { throw NotServed(); } }
        public object GetProperty(uint itemTag) { return target.Get(itemTag); }
        public void SetProperty(uint itemTag, object itemValue) { target.Set(itemTag, itemValue); }
        public void DeleteProperty(uint propertyTag) { target.Props.Remove(propertyTag); }
        public OutlookPropertyType GetPropertyType(uint itemTag) { return (OutlookPropertyType)(itemTag & 0xFFFF); }
        public object GetProperty(string propertyName) { throw NotServed(); }
        public void SetProperty(string propertyName, object itemValue) { throw NotServed(); }
        public void DeleteProperty(string propertyName) { throw NotServed(); }
        public OutlookPropertyType GetPropertyType(string propertyName) { throw NotServed(); }
        public void LoadProperties(string[] itemProperties) { }
        public void SaveChanges(bool keepOpen) { target.SaveChanges(); }
        public IRJNativeProperties Properties { get { throw NotServed(); } }
    }

    public sealed class FolderLoader : PersistObject, IRJFolderLoader
    {
        readonly SessionManager manager;

        internal FolderLoader(SessionManager manager)
        {
            this.manager = manager;
        }

        public IRJFolderInfo GetFolderById(ulong id) { throw NotServed(); }

        public IRJFolderInfo GetFolderByEntryId(byte[] folderEntry, byte[] storageEntry)
        {
            Folder folder = manager.MapiSession.Host.Find(folderEntry) as Folder;
            return folder == null ? null : new FolderInfo(manager, folder);
        }

        public IRJFolderInfo[] GetFoldersPath(IRJFolderInfo folderItem) { throw NotServed(); }
        public IRJSessionManager SessionManager { get { return manager; } set { throw NotServed(); } }
        public void AddPersistObject(IRJPersistObject persistObject) { throw NotServed(); }
    }

    public sealed class FolderInfo : MapiContainer, IRJFolderInfo
    {
        internal FolderInfo(SessionManager manager, Folder folder)
            : base(manager, folder)
        {
        }

        Folder Folder { get { return (Folder)target; } }

        public ulong Id { get { return Folder.Nid; } }
        public bool IsSystem { get { throw NotServed(); } }
        public bool IsSearch { get { return Folder.FolderType == 2; } }
        public bool IsHidden { get { throw NotServed(); } }
        public bool IsShared { get { throw NotServed(); } }
        public bool IsDeleted { get { throw NotServed(); } }
        public bool IsDisabled { get { throw NotServed(); } }
        public bool IsValid { get { return Folder.Store.Find(Folder.Nid) == Folder; } }
        public bool IsVirtual { get { throw NotServed(); } }
        public string Path { get { throw NotServed(); } }
        public string VisiblePath { get { throw NotServed(); } }
        public byte[] LongEntryId { get { return EntryId; } }
        public IRJFolderInfo Parent { get { return Folder.Parent == null ? null : new FolderInfo(manager, Folder.Parent); } }
        public IRJStorageInfo Storage { get { return new StorageInfo(manager, Folder.Store); } }
        public IRJFolderCollection Subfolders { get { throw NotServed(); } }
        public IRJAddressCollection Contacts { get { throw NotServed(); } }
        public OutlookFolderType FolderType { get { throw NotServed(); } }
        public OutlookItemType ItemType { get { throw NotServed(); } }

        /// <summary>The folder's permissions; setting a list makes it the folder's.</summary>
        public IRJAccessControlCollection Rights
        {
            get { return new AccessControlCollection(manager, Folder); }
            set
            {
                List<PropBag> rows = ((AccessControlCollection)value).Rows.Select(r => r.Clone()).ToList();
                Folder.Acl.Clear();
                Folder.Acl.AddRange(rows);
            }
        }

        public uint GetNamedProp(string propName) { throw NotServed(); }
        public uint SearchCreateTag(string propName, bool createTag) { throw NotServed(); }
        public uint GetNamedProp(Guid propGuid, string propName, OutlookPropertyType propType) { throw NotServed(); }
        public uint GetNamedProp(Guid propGuid, uint propKind, OutlookPropertyType propType) { throw NotServed(); }
        public void Delete(bool deletePermanently) { throw NotServed(); }
        public void DeleteSubfolders(bool deletePermanently) { throw NotServed(); }
        public void GetItemsCount(bool loadSubfolders, RJQueryFlags queryFlags, out uint localCount, out uint serverCount, out uint unreadLocalCount, out uint unreadServerCount) { throw NotServed(); }
        public void GetItemsSize(bool loadSubfolders, RJQueryFlags queryFlags, out ulong localSize, out ulong serverSize, out ulong unreadLocalSize, out ulong unreadServerSize) { throw NotServed(); }
        public IRJFolderInfo CreateOpenSubfolder(string folderName, OutlookFolderType createType, bool createSubfolder) { throw NotServed(); }
        public IRJItemInfoContext GetItemsInfoContext(IRJRestrictionManager getItemsRestriction, OutlookItemType getItemsType) { throw NotServed(); }
        public IRJItemInfo[] GetItemsInfo(IRJRestrictionManager getItemsRestriction, OutlookItemType getItemsType) { throw NotServed(); }
        public IRJItem[] GetItems(IRJRestrictionManager getItemsRestriction, OutlookItemType getItemsType) { throw NotServed(); }
        public IRJItem[] GetSimpleItems(double startDate, double endDate, double lastDate) { throw NotServed(); }
        public IRJFolderInfo GetFolderById(byte[] itemId, RJIdType idType) { throw NotServed(); }
        public IRJCheckItem CreateCheckItem() { throw NotServed(); }
        public void DeleteAllItems(bool deletePermanently) { throw NotServed(); }
        public IRJItem CreateNewItem(IRJItem sourceItem, uint createFlags) { throw NotServed(); }
        public IRJItem ReplaceItem(IRJItem oldItem, IRJItem newItem) { throw NotServed(); }
        public IRJItem GetPropertyStorage(string propStorageId, OutlookPropertyStorageType propStorageType, bool createPropertyStorage) { throw NotServed(); }
        public int CopyMoveFolder(IRJFolderInfo targetFolder, bool moveItem, string dupeMode, long startDate, long endDate, int totalMessages, object progressControl, IntPtr cancelCallback, out int duplicatesSkipped, out int duplicatesReplaced) { throw NotServed(); }
        public bool SearchItem(IRJItem itemSearch) { throw NotServed(); }
    }

    public sealed class StorageInfo : MapiContainer, IRJStorageInfo
    {
        internal StorageInfo(SessionManager manager, MsgStore store)
            : base(manager, store)
        {
        }

        MsgStore Store { get { return (MsgStore)target; } }

        public IRJAccount Account { get { throw NotServed(); } }
        public ulong Id { get { throw NotServed(); } }
        public ushort UniqueId { get { throw NotServed(); } }
        public bool IsOnline { get { throw NotServed(); } set { throw NotServed(); } }
        public bool IsUnicode { get { return true; } }
        public bool IsDefault { get { return Store.IsDefault; } }
        public bool IsShared { get { throw NotServed(); } }
        public bool IsPublic { get { throw NotServed(); } }
        public bool IsDeleted { get { throw NotServed(); } }
        public bool IsPrivate { get { throw NotServed(); } }
        public bool IsPrimary { get { throw NotServed(); } }
        public bool IsDelegate { get { throw NotServed(); } }
        public bool IsDisabled { get { return false; } }
        public bool IsValid { get { return manager.MapiSession.Host.Stores.Contains(Store); } }
        public string MailboxDN { get { throw NotServed(); } }
        public string FileName { get { return Store.FilePath; } }
        public byte[] OriginalEntryId { get { throw NotServed(); } }
        public byte[] ServiceId { get { throw NotServed(); } }
        public byte[] ProviderId { get { throw NotServed(); } }
        public byte[] RecordKey { get { return Store.Uid.ToByteArray(); } }
        public uint SupportMask { get { return (uint)Store.SupportMask; } }
        public IRJProvider Provider { get { throw NotServed(); } }
        public IRJFolderInfo RootFolder { get { return new FolderInfo(manager, Store.Root); } }
        public IRJFolderInfo SharedRootFolder { get { throw NotServed(); } }
        public IRJFolderCollection SearchFolders { get { throw NotServed(); } }
        public IRJCategoryCollection Categories { get { throw NotServed(); } set { throw NotServed(); } }
        public IRJAutocomplete GetAutocomplete() { throw NotServed(); }
        public void SetAutocomplete(IRJAutocomplete autocompleteItem, bool mode2010) { throw NotServed(); }
        public void GetItemsCount(RJQueryFlags queryFlags, out uint localCount, out uint serverCount, out uint localUnreadCount, out uint serverUnreadCount) { throw NotServed(); }
        public void GetItemsSize(RJQueryFlags queryFlags, out ulong localSize, out ulong serverSize, out ulong localUnreadSize, out ulong serverUnreadSize) { throw NotServed(); }
        public IRJFolderInfo GetSpecialFolder(OutlookFolderType specialFolderType) { throw NotServed(); }
        public OutlookFolderType GetSpecialFolderType(ulong id) { throw NotServed(); }
        public IRJCheckItem CreateCheckItem() { throw NotServed(); }
        public string Remove() { throw NotServed(); }
    }

    /// <summary>
    /// A permission: a row of a folder's ACL (or a new, detached one). Its role is the one whose
    /// rights it has, Custom for others.
    /// </summary>
    public sealed class AccessControl : PersistObject, IRJAccessControl
    {
        static readonly KeyValuePair<OutlookPermissionsRole, uint>[] Roles =
        {
            new KeyValuePair<OutlookPermissionsRole, uint>(OutlookPermissionsRole.None, MAPIFlags.rightsNone),
            new KeyValuePair<OutlookPermissionsRole, uint>(OutlookPermissionsRole.None, MAPIFlags.roleNone),
            new KeyValuePair<OutlookPermissionsRole, uint>(OutlookPermissionsRole.Owner, MAPIFlags.roleOwner),
            new KeyValuePair<OutlookPermissionsRole, uint>(OutlookPermissionsRole.PublishingEditor, MAPIFlags.rolePublishingEditor),
            new KeyValuePair<OutlookPermissionsRole, uint>(OutlookPermissionsRole.Editor, MAPIFlags.roleEditor),
            new KeyValuePair<OutlookPermissionsRole, uint>(OutlookPermissionsRole.PublishingAuthor, MAPIFlags.rolePublishingAuthor),
            new KeyValuePair<OutlookPermissionsRole, uint>(OutlookPermissionsRole.Author, MAPIFlags.roleAuthor),
            new KeyValuePair<OutlookPermissionsRole, uint>(OutlookPermissionsRole.NoneditingAuthor, MAPIFlags.roleNonEditingAuthor),
            new KeyValuePair<OutlookPermissionsRole, uint>(OutlookPermissionsRole.Reviewer, MAPIFlags.roleReviewer),
            new KeyValuePair<OutlookPermissionsRole, uint>(OutlookPermissionsRole.Contributor, MAPIFlags.roleContributor),
            new KeyValuePair<OutlookPermissionsRole, uint>(OutlookPermissionsRole.FreeBusy, MAPIFlags.roleFreeBusy),
            new KeyValuePair<OutlookPermissionsRole, uint>(OutlookPermissionsRole.FreeBusyDetailed, MAPIFlags.roleFreeBusyDetailed),
        };

        readonly SessionManager manager;
        readonly Folder folder;
        internal readonly PropBag Row;

        internal AccessControl(SessionManager manager, Folder folder, PropBag row)
        {
            this.manager = manager;
            this.folder = folder;
            Row = row;
        }

        public void CopyTo(IRJAccessControl pItem) { throw NotServed(); }
        public IRJAccessControl Clone() { return new AccessControl(manager, null, Row.Clone()); }
        public long Id { get { return (long?)Row.Get(Tag.PR_MEMBER_ID) ?? 0; } set { Row.Set(Tag.PR_MEMBER_ID, value); } }

        /// <summary>The member's address book entry, found by its name.</summary>
        AddressEntry Entry
        {
            get { return Default || Anonymous ? null : manager.MapiSession.Host.AddressBook.Resolve(Name).FirstOrDefault(); }
        }

        public byte[] EntryId { get { AddressEntry entry = Entry; return entry == null ? null : entry.EntryId; } set { throw NotServed(); } }
        public string Name { get { return (string)Row.Get(Tag.PR_MEMBER_NAME); } set { Row.Set(Tag.PR_MEMBER_NAME, value); } }

        public IRJAddressInfo Address
        {
            get { AddressEntry entry = Entry; return entry == null ? null : AddressInfo.FromEntry(manager, entry, null); }
            set { Name = value.DisplayName; }
        }

        public bool Default { get { return Id == 0 && Row.Get(Tag.PR_MEMBER_ID) != null; } set { if (value) Id = 0; } }
        public bool Anonymous { get { return Id == -1; } set { if (value) Id = -1; } }
        public uint Rights { get { return (uint)((int?)Row.Get(Tag.PR_MEMBER_RIGHTS) ?? 0); } set { Row.Set(Tag.PR_MEMBER_RIGHTS, (int)value); } }

        public OutlookPermissionsRole Role
        {
            get
            {
                uint rights = Rights;
                return Roles.Where(r => r.Value == rights).Select(r => r.Key).DefaultIfEmpty(OutlookPermissionsRole.Custom).First();
            }
            set
            {
                if (value != OutlookPermissionsRole.Custom)
                {
                    Rights = Roles.First(r => r.Key == value).Value;
                }
            }
        }

        public void Delete()
        {
            if (folder != null)
            {
                folder.Acl.Remove(Row);
            }
        }
    }

    /// <summary>A folder's permissions (Default and Anonymous always among them), or a detached list.</summary>
    public sealed class AccessControlCollection : PersistObject, IRJAccessControlCollection
    {
        readonly SessionManager manager;
        readonly Folder folder;
        internal readonly List<PropBag> Rows;

        internal AccessControlCollection(SessionManager manager, Folder folder)
        {
            this.manager = manager;
            this.folder = folder;
            Rows = folder == null ? new List<PropBag>() : folder.Acl;
            if (folder != null)
            {
                foreach (KeyValuePair<long, string> member in new[] { new KeyValuePair<long, string>(0, "Default"), new KeyValuePair<long, string>(-1, "Anonymous") })
                {
                    if (!Rows.Any(r => (long?)r.Get(Tag.PR_MEMBER_ID) == member.Key))
                    {
                        PropBag row = new PropBag();
                        row.Set(Tag.PR_MEMBER_ID, member.Key);
                        row.Set(Tag.PR_MEMBER_NAME, member.Value);
                        row.Set(Tag.PR_MEMBER_RIGHTS, 0);
                        Rows.Insert(member.Key == 0 ? 0 : Math.Min(1, Rows.Count), row);
                    }
                }
            }
        }

        public void CopyTo(IRJAccessControlCollection pItem) { throw NotServed(); }
        public IRJAccessControlCollection Clone() { throw NotServed(); }
        public uint Count { get { return (uint)Rows.Count; } }
        public IRJAccessControl[] Items { get { return Rows.Select(r => (IRJAccessControl)new AccessControl(manager, folder, r)).ToArray(); } }
        public IRJAccessControl GetItemByIndex(int itemIndex) { return new AccessControl(manager, folder, Rows[itemIndex]); }
        public IRJAccessControl GetItemByName(string itemName) { return Items.FirstOrDefault(a => string.Equals(a.Name, itemName, StringComparison.OrdinalIgnoreCase)); }
        public void Delete(int itemIndex) { Rows.RemoveAt(itemIndex); }

        /// <summary>Adds a copy of the permission (at the end for a negative index) with a new member id.</summary>
        public int Insert(int itemIndex, IRJAccessControl acItem)
        {
            PropBag row = ((AccessControl)acItem).Row.Clone();
            row.Set(Tag.PR_MEMBER_ID, Rows.Select(r => (long?)r.Get(Tag.PR_MEMBER_ID) ?? 0).DefaultIfEmpty(0).Max() + 1);
            int index = itemIndex < 0 ? Rows.Count : itemIndex;
            Rows.Insert(index, row);
            return index;
        }

        public int Replace(int itemIndex, IRJAccessControl acItem)
        {
            Rows[itemIndex] = ((AccessControl)acItem).Row.Clone();
            return itemIndex;
        }
    }
}
