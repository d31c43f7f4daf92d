using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TordeLor.Controls.WinForms;

/// <summary>
/// The add-in's options: each button opens the dialog of one setting (schema folders, library
/// folders, log settings) through the setup component, which saves what the dialog returns.
/// </summary>
internal sealed class OptionsForm : Form
{
	private readonly OutlookSetupComponent manager;
	private Button schemaFoldersButton;
	private Button libraryFoldersButton;
	private Button logSettingsButton;
	private Button closeButton;

	public OptionsForm(OutlookSetupComponent manager)
	{
		this.manager = manager;
		OutlookDisplayHelper.ApplyCulture(this, null);
		InitializeComponent();
		this.Icon = Images.IconMain;
	}

	private void OnSchemaFoldersClick(object sender, EventArgs e)
	{
		this.manager.EditSchemaFolders(this);
	}

	private void OnLibraryFoldersClick(object sender, EventArgs e)
	{
		this.manager.EditLibraryFolders(this);
	}

	private void OnLogSettingsClick(object sender, EventArgs e)
	{
		this.manager.EditLogSettings(this);
	}

	private void InitializeComponent()
	{
		ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionsForm));
		this.schemaFoldersButton = new Button();
		this.libraryFoldersButton = new Button();
		this.logSettingsButton = new Button();
		this.closeButton = new Button();
		this.SuspendLayout();
		this.schemaFoldersButton.Location = new Point(12, 12);
		this.schemaFoldersButton.Name = "schemaFoldersButton";
		this.schemaFoldersButton.Size = new Size(200, 25);
		this.schemaFoldersButton.UseVisualStyleBackColor = true;
		resources.ApplyResources(this.schemaFoldersButton, "schemaFoldersButton");
		this.schemaFoldersButton.Click += new EventHandler(OnSchemaFoldersClick);
		this.libraryFoldersButton.Location = new Point(12, 43);
		this.libraryFoldersButton.Name = "libraryFoldersButton";
		this.libraryFoldersButton.Size = new Size(200, 25);
		this.libraryFoldersButton.UseVisualStyleBackColor = true;
		resources.ApplyResources(this.libraryFoldersButton, "libraryFoldersButton");
		this.libraryFoldersButton.Click += new EventHandler(OnLibraryFoldersClick);
		this.logSettingsButton.Location = new Point(12, 74);
		this.logSettingsButton.Name = "logSettingsButton";
		this.logSettingsButton.Size = new Size(200, 25);
		this.logSettingsButton.UseVisualStyleBackColor = true;
		resources.ApplyResources(this.logSettingsButton, "logSettingsButton");
		this.logSettingsButton.Click += new EventHandler(OnLogSettingsClick);
		this.closeButton.DialogResult = DialogResult.Cancel;
		this.closeButton.Location = new Point(137, 115);
		this.closeButton.Name = "closeButton";
		this.closeButton.Size = new Size(75, 23);
		this.closeButton.UseVisualStyleBackColor = true;
		resources.ApplyResources(this.closeButton, "closeButton");
		this.AutoScaleMode = AutoScaleMode.Font;
		this.CancelButton = this.closeButton;
		this.ClientSize = new Size(224, 150);
		this.Controls.Add(this.schemaFoldersButton);
		this.Controls.Add(this.libraryFoldersButton);
		this.Controls.Add(this.logSettingsButton);
		this.Controls.Add(this.closeButton);
		this.FormBorderStyle = FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "OptionsForm";
		this.ShowInTaskbar = false;
		this.StartPosition = FormStartPosition.CenterParent;
		resources.ApplyResources(this, "$this");
		this.ResumeLayout(false);
	}
}
