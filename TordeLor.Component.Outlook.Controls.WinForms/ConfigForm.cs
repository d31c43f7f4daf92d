using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TordeLor.Component.Outlook.Native;

/// <summary>
/// Picks the folders of a folders field: the profile's stores and folders in the tri-state tree,
/// checked as the field's value, and the checked ones back.
/// </summary>
internal sealed class ConfigForm : Form
{
	private OutlookFolderTree2 folderTree;
	private Button okButton;
	private Button cancelButton;

	public ConfigForm()
	{
		OutlookDisplayHelper.ApplyCulture(this, null);
		InitializeComponent();
	}

	public void Initialize(IOutlookLogon logon, IOutlookCheckItem[] items, bool showFolders, bool showDistlist)
	{
		this.folderTree.SetIsCheckable(showFolders);
		this.folderTree.SetIsReadOnly(showDistlist);
		this.folderTree.Load(logon, items);
	}

	public IOutlookCheckItem[] GetItems()
	{
		return this.folderTree.GetCheckedItems();
	}

	private void InitializeComponent()
	{
		ComponentResourceManager resources = new ComponentResourceManager(typeof(ConfigForm));
		this.folderTree = new OutlookFolderTree2();
		this.okButton = new Button();
		this.cancelButton = new Button();
		this.SuspendLayout();
		this.folderTree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.folderTree.HideSelection = false;
		this.folderTree.Location = new Point(12, 12);
		this.folderTree.Name = "folderTree";
		this.folderTree.Size = new Size(360, 300);
		this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.okButton.DialogResult = DialogResult.OK;
		this.okButton.Location = new Point(216, 322);
		this.okButton.Name = "okButton";
		this.okButton.Size = new Size(75, 23);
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
		this.Controls.Add(this.folderTree);
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.cancelButton);
		this.MinimizeBox = false;
		this.Name = "ConfigForm";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = FormStartPosition.CenterParent;
		resources.ApplyResources(this, "$this");
		this.ResumeLayout(false);
	}
}
