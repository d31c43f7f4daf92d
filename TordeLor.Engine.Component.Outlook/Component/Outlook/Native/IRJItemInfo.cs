/*
 * A lightweight persistable item record with a numeric Id, entry ID bytes, parent folder, native
 * property set and an external native object slot.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("88B67711-FDB7-4A0D-81EC-AB3ABB8AFCBC")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJItemInfo : IRJPersistObject
    {
        void CopyTo(IRJItemInfo pItem);
        IRJItemInfo Clone();

        ulong Id { get; }
        byte[] EntryId { get; }

        /// <summary>
        /// The attributes marshal this slot as a bare IUnknown pointer in both directions rather
        /// than as a VARIANT.
        /// </summary>
        object ExternalNative
        {
            [return: MarshalAs(UnmanagedType.IUnknown)] get;
            [param: MarshalAs(UnmanagedType.IUnknown)] set;
        }

        IRJFolderInfo Parent { get; }

        IRJNativeProperties Properties { get; }
    }
}
