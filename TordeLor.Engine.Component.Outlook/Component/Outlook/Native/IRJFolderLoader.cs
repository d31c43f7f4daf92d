/*
 * Resolves folders for a storage session: by numeric Id, by a pair of folder and storage entry
 * IDs, or as the chain of folders that forms a given folder's path.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("0B7FA682-4730-4D1E-B19C-88BAB976F19A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJFolderLoader : IRJPersistObject, IRJPersistStorage
    {
        IRJFolderInfo GetFolderById(UInt64 id);

        IRJFolderInfo GetFolderByEntryId(byte[] folderEntry, byte[] storageEntry);

        IRJFolderInfo[] GetFoldersPath(IRJFolderInfo folderItem);
    }
}
