using System.Windows.Forms;
using TordeLor.Component.Outlook.Native;

#pragma warning disable 1591

internal sealed class OutlookStorageNode : TreeItemNode {
    private IOutlookStorageInfo storeInfo;
    public OutlookStorageNode(FolderTreeView engine, TreeNode node, IOutlookStorageInfo storeInfo) : base(engine, node) {
        this.storeInfo = storeInfo;
    }

    public override OutlookFolderType FolderType {
        get { return OutlookFolderType.Root; }
    }

    public override OutlookItemType ItemType {
        get { return storeInfo.ItemType; }
    }

    public override uint Id {
        get { return storeInfo.Id; }
    }

    public override ushort UniqueId {
        get { return storeInfo.UniqueId; }
    }

    public override byte[] EntryId {
        get { return storeInfo.EntryId; }
    }

    public override ulong EntryHash {
        get { return storeInfo.EntryHash; }
    }

    public override ulong PathHash {
        get { return storeInfo.PathHash; }
    }

    public override ulong Key {
        get { return storeInfo.DisplayPathHash; }
    }

    public override IOutlookFolderCollection LoadFolders(IOutlookFolderLoader loader) {
        return loader.GetRootFolders(storeInfo);
    }
    public override IOutlookCheckItem LoadCheckItem(IOutlookFolderLoader loader) {
        IOutlookCheckItem item = loader.CreateCheckItemFromStore(storeInfo);
        item.CheckState = OutlookCheckState.Checked;
        return item;
    }
}
