/*
 * Opens, closes and locates items for a storage session, converts between raw messages and byte
 * arrays, builds item links and resolves item icons.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("D63687C3-4B0A-453B-8827-D8F16E03F614")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJItemLoader : IRJPersistObject, IRJPersistStorage
    {
        IRJItem OpenItem(byte[] itemEntry, OutlookItemType itemType);

        void CloseItem(IRJItem itemInfo);

        IRJItem OpenItemInfo(IRJItemInfo itemInfo, bool decryptSecure);

        /// <summary>
        /// The message parameter here, and the return values of GetMessageFromBytes and
        /// OpenMessage, are marshalled as bare IUnknown pointers, so callers receive untyped COM
        /// objects.
        /// </summary>
        byte[] GetBytesFromMessage([MarshalAs(UnmanagedType.IUnknown)] object message,
            bool unicode);

        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetMessageFromBytes(byte[] bytes);

        string CreateItemLink(IRJItem itemInfo);

        OutlookItemIcon GetItemIcon(int iconIndex, string itemMessageClass,
            int messageFlags);

        /// <summary>
        /// The two overloads accept the folder either as raw folder and storage entry IDs or as an
        /// IRJFolderInfo that has already been resolved.
        /// </summary>
        IRJItemInfo GetItemByEntryId(byte[] itemEntry, byte[] folderEntry, byte[] storageEntry);
        IRJItemInfo GetItemByEntryId(byte[] itemEntry, IRJFolderInfo folderInfo);

        [return: MarshalAs(UnmanagedType.IUnknown)]
        object OpenMessage(byte[] itemEntry, byte[] storageEntry);
    }
}
