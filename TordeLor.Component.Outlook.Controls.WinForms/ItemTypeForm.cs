using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TordeLor.Component.Outlook.Native;

/// <summary>
/// Picks the folder of a folder field in the profile's tree of stores and folders (one folder, or
/// a contact group when groups are shown); a folder of another item type than the allowed ones
/// can't be chosen.
/// </summary>
internal sealed class ItemTypeForm : Form
{
	private OutlookFolderTree folderTree;
	private Label accountLabel;
	private Button okButton;
	private Button cancelButton;
	private IOutlookLogon logon;
	private OutlookItemType[] allowedTypes;
	private IOutlookCheckItem folderItem;

	public ItemTypeForm()
	{
		OutlookDisplayHelper.ApplyCulture(this, null);
		InitializeComponent();
	}

	public void SetAccountId(string value)
	{
		this.accountLabel.Text = value;
		this.accountLabel.Visible = !string.IsNullOrEmpty(value);
	}

	public void SetAllowedTypes(OutlookItemType[] value)
	{
		this.allowedTypes = value;
	}

	public void SetInternalProperty(IOutlookLogon logon, IOutlookCheckItem item, bool showFolders, bool showDistlist)
	{
		this.logon = logon;
		this.folderItem = item;
		this.folderTree.Reload(logon, item, showFolders, showDistlist);
	}

	public IOutlookCheckItem GetFolderItem()
	{
		return this.folderItem;
	}

	private void OnSelect(object sender, TreeViewEventArgs e)
	{
		TreeItemNode node = this.folderTree.GetItemFromNode(e.Node);
		this.okButton.Enabled = node != null && node.GetNode().Parent != null && IsAllowed(node);
	}

	private bool IsAllowed(TreeItemNode node)
	{
		if (this.allowedTypes == null || node.IsStoreRoot())
			return true;
		return Array.Exists(this.allowedTypes, type => node.CanHoldItems(type));
	}

	private void OnOk(object sender, EventArgs e)
	{
		TreeItemNode node = this.folderTree.GetItemFromNode(this.folderTree.SelectedNode);
		if (node != null)
			this.folderItem = node.LoadCheckItem(this.logon.FolderLoader);
	}

	private void InitializeComponent()
	{
		ComponentResourceManager resources = new ComponentResourceManager(typeof(ItemTypeForm));
		this.folderTree = new OutlookFolderTree();
		this.accountLabel = new Label();
		this.okButton = new Button();
		this.cancelButton = new Button();
		this.SuspendLayout();
		this.accountLabel.AutoSize = true;
		this.accountLabel.Location = new Point(12, 9);
		this.accountLabel.Name = "accountLabel";
		this.accountLabel.Visible = false;
		this.folderTree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.folderTree.HideSelection = false;
		this.folderTree.Location = new Point(12, 28);
		this.folderTree.Name = "folderTree";
		this.folderTree.Size = new Size(360, 284);
		this.folderTree.AfterSelect += new TreeViewEventHandler(OnSelect);
		this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.okButton.DialogResult = DialogResult.OK;
		this.okButton.Location = new Point(216, 322);
		this.okButton.Name = "okButton";
		this.okButton.Size = new Size(75, 23);
		this.okButton.Click += new EventHandler(OnOk);
		resources.ApplyResources(this.okButton, "okButton");
		this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.cancelButton.DialogResult = DialogResult.Cancel;
		this.cancelButton.Location = new Point(297, 322);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.Size = new Size(75, 23);
		resources.ApplyResources(this.cancelButton, "cancelButton");
		this.AcceptButton = this.okButton;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new Size(384, 357);
		this.Controls.Add(this.accountLabel);
		this.Controls.Add(this.folderTree);
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.cancelButton);
		this.MinimizeBox = false;
		this.Name = "ItemTypeForm";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = FormStartPosition.CenterParent;
		resources.ApplyResources(this, "$this");
		this.ResumeLayout(false);
	}
}
