/*
 * Declares a persistable collection of folders under a parent folder. It offers a count, an array
 * snapshot and four lookups: by raw ID bytes with an RJIdType selector, by index, by name and by
 * path.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("215068DB-2198-4E51-BB9E-69176351DDB7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJFolderCollection : IRJPersistObject
    {
        void CopyTo(IRJFolderCollection pItem);
        IRJFolderCollection Clone();

        uint Count { get; }
        IRJFolderInfo[] Items { get; }
        IRJFolderInfo Parent { get; }

        IRJFolderInfo GetItemById(byte[] itemId, RJIdType idType);
        IRJFolderInfo GetItemByIndex(int itemIndex);
        IRJFolderInfo GetItemByName(string itemName);
        IRJFolderInfo GetItemByPath(string itemPath);
    }
}
