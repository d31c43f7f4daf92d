/*
 * One read-only path segment with a name, path, item type and folder type, plus copy and clone. It
 * is not persistable, so it declares its own Free.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("042B43A5-B924-46C3-B04A-67B8C620D7F8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJPathItem
    {
        void Free();

        void CopyTo(IRJPathItem pItem);
        IRJPathItem Clone();

        string Name { get; }
        string Path { get; }

        OutlookItemType ItemType { get; }
        OutlookFolderType FolderType { get; }
    }
}
