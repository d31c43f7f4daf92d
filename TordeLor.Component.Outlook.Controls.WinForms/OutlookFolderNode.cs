/*
 * Presents one Outlook folder as a tree node. Its identity, type and hash queries answer straight
 * from the wrapped folder info, and Key uses the display path hash. Subfolder and check-item
 * loading is handed to the supplied loader.
 */
using System.Windows.Forms;
using TordeLor.Component.Outlook.Native;

#pragma warning disable 1591

internal sealed class OutlookFolderNode : TreeItemNode {
    private IOutlookFolderInfo folderInfo;
    public OutlookFolderNode(FolderTreeView engine, TreeNode node, IOutlookFolderInfo folderInfo) : base(engine, node) {
        this.folderInfo = folderInfo;
    }

    public override OutlookFolderType GetFolderType() {
        return folderInfo.FolderType;
    }
    public override ushort GetFlags() {
        return folderInfo.UniqueId;
    }
    public override OutlookItemType GetItemType() {
        return folderInfo.ItemType;
    }
    public override byte[] GetEntryData() {
        return folderInfo.EntryId;
    }
    public override ulong GetEntryHash() {
        return folderInfo.EntryHash;
    }
    public override ulong GetPathHash() {
        return folderInfo.PathHash;
    }
    public override ulong Key() {
        return folderInfo.DisplayPathHash;
    }

    public override ulong GetEntryId() {
        return folderInfo.Id;
    }

    /// <summary>
    /// None matches any folder; any other type needs an exact match, so a folder holding one item
    /// type rejects every other type.
    /// </summary>
    public override bool CanHoldItems(OutlookItemType itemType) {
        if(itemType == OutlookItemType.None) {
            return true;
        }
        return folderInfo.ItemType == itemType;
    }
    public override IOutlookFolderCollection LoadFolders(IOutlookFolderLoader loader) {
        return loader.GetSubFolders(folderInfo);
    }
    public override IOutlookCheckItem LoadCheckItem(IOutlookFolderLoader loader) {
        // The new item is marked fully checked whatever state the loader gave it.
        IOutlookCheckItem item = loader.CreateCheckItemFromFolder(folderInfo);
        item.CheckState = OutlookCheckState.CompleteCheck;
        return item;
    }
}
