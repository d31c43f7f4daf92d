/*
 * Native add-in stand-in: a check item (one selected container or user of a selection) and the
 * items of its path.
 */
using System.Collections.Generic;
using System.Linq;
using TordeLor.Component.Outlook.Native;

namespace Addin
{
    public sealed class CheckItem : PersistObject, IRJCheckItem
    {
        List<PathItem> path = new List<PathItem>();

        public void CopyTo(IRJCheckItem pItem)
        {
            CheckItem target = (CheckItem)pItem;
            target.path = path.Select(p => (PathItem)p.Clone()).ToList();
            target.Index = Index;
            target.UniqueId = UniqueId;
            target.CheckState = CheckState;
            target.UserEmail = UserEmail;
            target.UserName = UserName;
            target.UserAddress = UserAddress;
            target.UserAddressType = UserAddressType;
            target.UserEntryId = UserEntryId;
        }

        public IRJCheckItem Clone()
        {
            CheckItem copy = new CheckItem();
            CopyTo(copy);
            return copy;
        }

        public int Index { get; set; }
        public ushort UniqueId { get; set; }
        public string PathName { get { return path.Count == 0 ? null : path[path.Count - 1].Name; } }
        public string DisplayName { get { return path.Count == 0 ? null : path[path.Count - 1].Path; } }
        public OutlookItemType ItemType { get { return path.Count == 0 ? OutlookItemType.None : path[path.Count - 1].ItemType; } }
        public OutlookFolderType FolderType { get { return path.Count == 0 ? OutlookFolderType.Unknown : path[path.Count - 1].FolderType; } }
        public OutlookCheckState CheckState { get; set; }
        public string UserEmail { get; set; }
        public string UserName { get; set; }
        public string UserAddress { get; set; }
        public string UserAddressType { get; set; }
        public byte[] UserEntryId { get; set; }
        public IRJPathItem[] Path { get { return path.ToArray(); } }

        public void AppendPath(string pathName, string pathDisplayName, OutlookFolderType pathFolderType, OutlookItemType pathItemType)
        {
            path.Add(new PathItem(pathName, pathDisplayName, pathFolderType, pathItemType));
        }
    }

    /// <summary>One step of a check item's path: its name, the name shown, and its types.</summary>
    public sealed class PathItem : IRJPathItem
    {
        internal PathItem(string name, string path, OutlookFolderType folderType, OutlookItemType itemType)
        {
            Name = name;
            Path = path;
            FolderType = folderType;
            ItemType = itemType;
        }

        public void Free() { }
        public void CopyTo(IRJPathItem pItem) { throw PersistObject.NotServed(); }
        public IRJPathItem Clone() { return new PathItem(Name, Path, FolderType, ItemType); }
        public string Name { get; private set; }
        public string Path { get; private set; }
        public OutlookItemType ItemType { get; private set; }
        public OutlookFolderType FolderType { get; private set; }
    }
}
