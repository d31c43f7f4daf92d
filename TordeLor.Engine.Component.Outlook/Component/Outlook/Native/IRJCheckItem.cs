/*
 * Describes a persistable entry that records a check state for a folder or item. It also holds
 * user identity fields and a path made of IRJPathItem segments.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("D59630C2-70A3-4F2D-90B0-1FBFF2F55534")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJCheckItem : IRJPersistObject
    {
        void CopyTo(IRJCheckItem pItem);
        IRJCheckItem Clone();

        int Index { get; set; }
        ushort UniqueId { get; set; }

        string PathName { get; }
        string DisplayName { get; }

        OutlookItemType ItemType { get; }
        OutlookFolderType FolderType { get; }

        OutlookCheckState CheckState { get; set; }

        string UserEmail { get; set; }
        string UserName { get; set; }
        string UserAddress { get; set; }
        string UserAddressType { get; set; }
        byte[] UserEntryId { get; set; }

        IRJPathItem[] Path { get; }

        /// <summary>
        /// AppendPath adds one segment at a time, with the same name, display name, folder type and
        /// item type that an IRJPathItem exposes. Path is read-only, so this is the only member
        /// shown that grows it.
        /// </summary>
        void AppendPath(string pathName, string pathDisplayName,
            OutlookFolderType pathFolderType, OutlookItemType pathItemType);
    }
}
