using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;

/// <summary>
/// The add-in's page in Outlook's options: shows the schema folders, library folders and log
/// settings, edits them in their dialogs, and keeps the edits until Outlook applies the page.
/// </summary>
[ComVisible(true)]
internal sealed class PropertyPage : UserControl, IOutlookPropertyPage
{
	private readonly OutlookSetupComponent manager;
	private string[] schemaFolders;
	private string[] libraryFolders;
	private string logFolder;
	private Tracer.Mode logMode;
	private int logSize;
	private bool dirty;

	private Label schemaFoldersLabel;
	private TextBox schemaFoldersText;
	private Button schemaFoldersButton;
	private Label libraryFoldersLabel;
	private TextBox libraryFoldersText;
	private Button libraryFoldersButton;
	private Label logLabel;
	private TextBox logText;
	private Button logButton;

	public PropertyPage(OutlookSetupComponent manager)
	{
		this.manager = manager;
		OutlookDisplayHelper.ApplyCulture(null, null);
		InitializeComponent();

		this.schemaFolders = manager.Settings.SchemaFolders;
		this.libraryFolders = manager.Settings.LibraryFolders;
		this.logFolder = manager.Settings.LogFolder;
		this.logMode = manager.Settings.LogMode;
		this.logSize = manager.Settings.LogSize;
		UpdateTexts();
	}

	public bool Dirty
	{
		get { return this.dirty; }
	}

	public string Caption
	{
		get { return Globals.ProductName; }
	}

	public void GetPageInfo(ref string helpFile, ref int helpContext)
	{
	}

	/// <summary>
	/// Takes the edits into the add-in's settings and saves them.
	/// </summary>
	public void Apply()
	{
		this.manager.Settings.SchemaFolders = this.schemaFolders;
		this.manager.Settings.LibraryFolders = this.libraryFolders;
		this.manager.Settings.LogFolder = this.logFolder;
		this.manager.Settings.LogMode = this.logMode;
		this.manager.Settings.LogSize = this.logSize;
		this.manager.SaveSettings();
		this.dirty = false;
	}

	private void OnSchemaFoldersClick(object sender, EventArgs e)
	{
		string[] folders = EditFolders(this.schemaFolders);
		if (folders != null)
			this.schemaFolders = folders;
		UpdateTexts();
	}

	private void OnLibraryFoldersClick(object sender, EventArgs e)
	{
		string[] folders = EditFolders(this.libraryFolders);
		if (folders != null)
			this.libraryFolders = folders;
		UpdateTexts();
	}

	private void OnLogClick(object sender, EventArgs e)
	{
		LogSettingsDialog logForm = new LogSettingsDialog();
		logForm.SetLogFolder(this.logFolder);
		logForm.SetLogMode(this.logMode);
		logForm.SetLogSize(this.logSize);

		if (logForm.ShowDialog(this) == DialogResult.OK)
		{
			this.logFolder = logForm.GetLogFolder();
			this.logMode = logForm.GetLogMode();
			this.logSize = logForm.GetLogSize();
			Changed();
			UpdateTexts();
		}
	}

	private string[] EditFolders(string[] folders)
	{
		FolderListForm folderForm = new FolderListForm();
		folderForm.SetFolders(folders);

		if (folderForm.ShowDialog(this) != DialogResult.OK)
			return null;

		Changed();
		return folderForm.GetFolders();
	}

	private void Changed()
	{
		this.dirty = true;
	}

	private void UpdateTexts()
	{
		this.schemaFoldersText.Lines = this.schemaFolders ?? new string[0];
		this.libraryFoldersText.Lines = this.libraryFolders ?? new string[0];
		this.logText.Text = this.logMode == Tracer.Mode.None
			? this.logMode.ToString()
			: string.Format("{0}: {1} ({2} KB)", this.logMode, this.logFolder, this.logSize);
	}

	private void InitializeComponent()
	{
		ComponentResourceManager resources = new ComponentResourceManager(typeof(PropertyPage));
		this.schemaFoldersLabel = new Label();
		this.schemaFoldersText = new TextBox();
		this.schemaFoldersButton = new Button();
		this.libraryFoldersLabel = new Label();
		this.libraryFoldersText = new TextBox();
		this.libraryFoldersButton = new Button();
		this.logLabel = new Label();
		this.logText = new TextBox();
		this.logButton = new Button();
		this.SuspendLayout();
		int top = 8;
		foreach (Control[] row in new[] {
			new Control[] { this.schemaFoldersLabel, this.schemaFoldersText, this.schemaFoldersButton },
			new Control[] { this.libraryFoldersLabel, this.libraryFoldersText, this.libraryFoldersButton },
			new Control[] { this.logLabel, this.logText, this.logButton } })
		{
			Label label = (Label)row[0];
			TextBox text = (TextBox)row[1];
			Button button = (Button)row[2];
			bool multiline = text != this.logText;
			label.AutoSize = true;
			label.Location = new Point(8, top);
			text.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			text.Location = new Point(8, top + 18);
			text.Multiline = multiline;
			text.ReadOnly = true;
			text.ScrollBars = multiline ? ScrollBars.Vertical : ScrollBars.None;
			text.Size = new Size(300, multiline ? 60 : 20);
			button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			button.Location = new Point(314, top + 16);
			button.Size = new Size(90, 23);
			button.UseVisualStyleBackColor = true;
			this.Controls.AddRange(row);
			top += multiline ? 90 : 50;
		}
		this.schemaFoldersLabel.Name = "schemaFoldersLabel";
		resources.ApplyResources(this.schemaFoldersLabel, "schemaFoldersLabel");
		this.schemaFoldersText.Name = "schemaFoldersText";
		this.schemaFoldersButton.Name = "schemaFoldersButton";
		resources.ApplyResources(this.schemaFoldersButton, "schemaFoldersButton");
		this.schemaFoldersButton.Click += new EventHandler(OnSchemaFoldersClick);
		this.libraryFoldersLabel.Name = "libraryFoldersLabel";
		resources.ApplyResources(this.libraryFoldersLabel, "libraryFoldersLabel");
		this.libraryFoldersText.Name = "libraryFoldersText";
		this.libraryFoldersButton.Name = "libraryFoldersButton";
		resources.ApplyResources(this.libraryFoldersButton, "libraryFoldersButton");
		this.libraryFoldersButton.Click += new EventHandler(OnLibraryFoldersClick);
		this.logLabel.Name = "logLabel";
		resources.ApplyResources(this.logLabel, "logLabel");
		this.logText.Name = "logText";
		this.logButton.Name = "logButton";
		resources.ApplyResources(this.logButton, "logButton");
		this.logButton.Click += new EventHandler(OnLogClick);
		this.Name = "PropertyPage";
		this.Size = new Size(412, top);
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
