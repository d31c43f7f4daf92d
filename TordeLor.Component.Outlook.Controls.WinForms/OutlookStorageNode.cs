/*
 * Presents one Outlook store as the root node of a folder tree. Most queries answer from the
 * wrapped store info, and Key uses its display path hash. Its children are the store's root
 * folders, fetched through the loader.
 */
using System.Windows.Forms;
using TordeLor.Component.Outlook.Native;

#pragma warning disable 1591

internal sealed class OutlookStorageNode : TreeItemNode {
    private IOutlookStorageInfo storeInfo;
    public OutlookStorageNode(FolderTreeView engine, TreeNode node, IOutlookStorageInfo storeInfo) : base(engine, node) {
        this.storeInfo = storeInfo;
    }

    /// <summary>
    /// A store node always reports Root, whatever the store info holds.
    /// </summary>
    public override OutlookFolderType GetFolderType() {
        return OutlookFolderType.Root;
    }

    public override OutlookItemType GetItemType() {
        return storeInfo.ItemType;
    }

    public override ulong GetEntryId() {
        return storeInfo.Id;
    }

    public override ushort GetFlags() {
        return storeInfo.UniqueId;
    }

    public override byte[] GetEntryData() {
        return storeInfo.EntryId;
    }

    public override ulong GetEntryHash() {
        return storeInfo.EntryHash;
    }

    public override ulong GetPathHash() {
        return storeInfo.PathHash;
    }

    public override ulong Key() {
        return storeInfo.DisplayPathHash;
    }

    public override IOutlookFolderCollection LoadFolders(IOutlookFolderLoader loader) {
        return loader.GetRootFolders(storeInfo);
    }
    /// <summary>
    /// The new item is marked fully checked whatever state the loader gave it.
    /// </summary>
    public override IOutlookCheckItem LoadCheckItem(IOutlookFolderLoader loader) {
        IOutlookCheckItem item = loader.CreateCheckItemFromStore(storeInfo);
        item.CheckState = OutlookCheckState.CompleteCheck;
        return item;
    }
}
