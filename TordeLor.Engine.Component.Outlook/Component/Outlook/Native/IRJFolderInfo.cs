/*
 * Declares the central folder contract: a persistable property container that gives identity
 * (numeric Id, short and long entry IDs, name, paths), status flags, and links to its parent,
 * storage, subfolders and contacts. Item retrieval takes an IRJRestrictionManager filter plus an
 * item type, either in one call or through an IRJItemInfoContext that is read in batches. Because
 * the interface is IUnknown-based, the order in which members are declared sets their COM vtable
 * slots.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("E86C68A3-EDA9-4314-B1CD-377D7B02ED6B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJFolderInfo : IRJPersistObject, IRJPropertyContainer
    {
        IRJSessionManager SessionManager { get; }

        UInt64 Id { get; }
        bool IsSystem { get; }
        bool IsSearch { get; }
        bool IsHidden { get; }
        bool IsShared { get; }
        bool IsDeleted { get; }
        bool IsDisabled { get; }
        bool IsValid { get; }
        bool IsVirtual { get; }

        string Name { get; }
        string Path { get; }
        string VisiblePath { get; }

        byte[] EntryId { get; }
        byte[] LongEntryId { get; }

        IRJFolderInfo Parent { get; }
        IRJStorageInfo Storage { get; }
        IRJFolderCollection Subfolders { get; }
        IRJAddressCollection Contacts { get; }

        OutlookFolderType FolderType { get; }
        OutlookItemType ItemType { get; }

        //ACL rights (user permissions)
        IRJAccessControlCollection Rights
        {
            get;
            set;
        }

        /// <summary>
        /// Three GetNamedProp overloads resolve a named property to a 32-bit tag: by name alone, or
        /// by property-set Guid plus either a string name or a numeric kind, each with a property
        /// type. SearchCreateTag takes a flag that says whether a missing tag may be created.
        /// </summary>
        uint GetNamedProp(string propName);
        uint SearchCreateTag(string propName, bool createTag);

        uint GetNamedProp(Guid propGuid, string propName, OutlookPropertyType propType);
        uint GetNamedProp(Guid propGuid, uint propKind, OutlookPropertyType propType);

        void Delete(bool deletePermanently);
        void DeleteSubfolders(bool deletePermanently);

        /// <summary>
        /// Counts and sizes each come back through four out parameters, split into local versus
        /// server and all versus unread.
        /// </summary>
        void GetItemsCount(bool loadSubfolders, RJQueryFlags queryFlags,
            out uint localCount, out uint serverCount,
            out uint unreadLocalCount, out uint unreadServerCount);

        void GetItemsSize(bool loadSubfolders, RJQueryFlags queryFlags,
            out ulong localSize, out ulong serverSize,
            out ulong unreadLocalSize, out ulong unreadServerSize);

        IRJFolderInfo CreateOpenSubfolder(string folderName, OutlookFolderType createType, bool createSubfolder);

        IRJItemInfoContext GetItemsInfoContext(
            IRJRestrictionManager getItemsRestriction, OutlookItemType getItemsType);
        IRJItemInfo[] GetItemsInfo(
            IRJRestrictionManager getItemsRestriction, OutlookItemType getItemsType);

        IRJItem[] GetItems(
            IRJRestrictionManager getItemsRestriction, OutlookItemType getItemsType);
        IRJItem[] GetSimpleItems(
            double startDate, double endDate, double lastDate);

        IRJFolderInfo GetFolderById(byte[] itemId, RJIdType idType);

        IRJCheckItem CreateCheckItem();

        void DeleteAllItems(bool deletePermanently);

        IRJItem CreateNewItem(IRJItem sourceItem, uint createFlags);
        IRJItem ReplaceItem(IRJItem oldItem, IRJItem newItem);

        IRJItem GetPropertyStorage(string propStorageId, OutlookPropertyStorageType propStorageType, bool createPropertyStorage);

        /// <summary>
        /// dupeMode is passed as a string, the progress object is marshalled as a bare IUnknown,
        /// and the cancel callback is a raw pointer. Skipped and replaced duplicates are reported
        /// through out parameters.
        /// </summary>
        int CopyMoveFolder(IRJFolderInfo targetFolder, bool moveItem,
            string dupeMode, long startDate, long endDate, int totalMessages,
            [MarshalAs(UnmanagedType.IUnknown)] object progressControl, IntPtr cancelCallback,
            out int duplicatesSkipped, out int duplicatesReplaced);

        bool SearchItem(IRJItem itemSearch);
    }
}
