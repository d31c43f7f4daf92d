using System.Windows.Forms;
using TordeLor.Component.Outlook.Native;

#pragma warning disable 1591

/// <summary>
/// A tree node of an address (a contact group's member) below its folder.
/// </summary>
internal sealed class AddressNode : TreeItemNode {
    private IOutlookAddress address;
    public AddressNode(FolderTreeView engine, TreeNode node, IOutlookAddress address) : base(engine, node) {
        this.address = address;
    }

    public override OutlookFolderType GetFolderType() {
        return OutlookFolderType.Distlist;
    }
    public override OutlookItemType GetItemType() {
        return OutlookItemType.Address;
    }
    public override byte[] GetEntryData() {
        return address.EntryId;
    }
    public override ulong GetEntryHash() {
        return address.EntryHash;
    }
}
