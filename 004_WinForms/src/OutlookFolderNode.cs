using System.Windows.Forms;
using TordeLor.Component.Outlook.Native;

#pragma warning disable 1591

internal sealed class OutlookFolderNode : TreeItemNode {
    private IOutlookFolderInfo folderInfo;
    public OutlookFolderNode(FolderTreeView engine, TreeNode node, IOutlookFolderInfo folderInfo) : base(engine, node) {
        this.folderInfo = folderInfo;
    }

    public override OutlookFolderType FolderType {
        get { return folderInfo.FolderType; }
    }
    public override ushort UniqueId {
        get { return folderInfo.UniqueId; }
    }
    public override OutlookItemType ItemType {
        get { return folderInfo.ItemType; }
    }
    public override byte[] EntryId {
        get { return folderInfo.EntryId; }
    }
    public override ulong EntryHash {
        get { return folderInfo.EntryHash; }
    }
    public override ulong PathHash {
        get { return folderInfo.PathHash; }
    }
    public override ulong Key {
        get { return folderInfo.DisplayPathHash; }
    }

    public override uint Id {
        get { return folderInfo.Id; }
    }

    public override bool CanHoldItems(OutlookItemType itemType) {
        if(itemType == OutlookItemType.Any) {
            return true;
        }
        return folderInfo.ItemType == itemType;
    }
    public override IOutlookFolderCollection LoadFolders(IOutlookFolderLoader loader) {
        return loader.GetSubFolders(folderInfo);
    }
    public override IOutlookCheckItem LoadCheckItem(IOutlookFolderLoader loader) {
        IOutlookCheckItem item = loader.CreateCheckItemFromFolder(folderInfo);
        item.CheckState = OutlookCheckState.Checked;
        return item;
    }
}
