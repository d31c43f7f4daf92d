using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TordeLor.Common;

/// <summary>
/// Edits the run log's settings: its folder, whether it is written (appended to, or written anew
/// each time) and the size in kilobytes past which an appended log starts anew.
/// </summary>
internal sealed class LogScheduleControl : UserControl
{
	private Label folderLabel;
	private TextBox folderTextBox;
	private Button browseButton;
	private Label modeLabel;
	private ComboBox modeComboBox;
	private Label sizeLabel;
	private NumericUpDown sizeUpDown;

	public LogScheduleControl()
	{
		InitializeComponent();
		this.modeComboBox.SelectedIndex = 0;
	}

	public string LogFolder
	{
		get { return this.folderTextBox.Text; }
		set { this.folderTextBox.Text = value; }
	}

	/// <summary>
	/// The mode by its place in the list: None, Append, OverWrite.
	/// </summary>
	public Tracer.Mode LogMode
	{
		get { return (Tracer.Mode)this.modeComboBox.SelectedIndex; }
		set { this.modeComboBox.SelectedIndex = (int)value; }
	}

	public int LogSize
	{
		get { return (int)this.sizeUpDown.Value; }
		set { this.sizeUpDown.Value = Math.Max(this.sizeUpDown.Minimum, Math.Min(this.sizeUpDown.Maximum, value)); }
	}

	private void OnBrowseClick(object sender, EventArgs e)
	{
		using (FolderBrowserDialog dialog = new FolderBrowserDialog())
		{
			dialog.SelectedPath = LogFolder;
			if (dialog.ShowDialog(this) == DialogResult.OK)
				LogFolder = dialog.SelectedPath;
		}
	}

	private void OnModeChanged(object sender, EventArgs e)
	{
		this.sizeUpDown.Enabled = LogMode == Tracer.Mode.Append;
	}

	private void InitializeComponent()
	{
		ComponentResourceManager resources = new ComponentResourceManager(typeof(LogScheduleControl));
		this.folderLabel = new Label();
		this.folderTextBox = new TextBox();
		this.browseButton = new Button();
		this.modeLabel = new Label();
		this.modeComboBox = new ComboBox();
		this.sizeLabel = new Label();
		this.sizeUpDown = new NumericUpDown();
		((ISupportInitialize)this.sizeUpDown).BeginInit();
		this.SuspendLayout();
		this.folderLabel.AutoSize = true;
		this.folderLabel.Location = new Point(0, 6);
		this.folderLabel.Name = "folderLabel";
		resources.ApplyResources(this.folderLabel, "folderLabel");
		this.folderTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.folderTextBox.Location = new Point(0, 24);
		this.folderTextBox.Name = "folderTextBox";
		this.folderTextBox.Size = new Size(310, 20);
		this.browseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.browseButton.Location = new Point(316, 22);
		this.browseButton.Name = "browseButton";
		this.browseButton.Size = new Size(34, 23);
		resources.ApplyResources(this.browseButton, "browseButton");
		this.browseButton.Click += new EventHandler(OnBrowseClick);
		this.modeLabel.AutoSize = true;
		this.modeLabel.Location = new Point(0, 60);
		this.modeLabel.Name = "modeLabel";
		resources.ApplyResources(this.modeLabel, "modeLabel");
		this.modeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		this.modeComboBox.Location = new Point(0, 78);
		this.modeComboBox.Name = "modeComboBox";
		this.modeComboBox.Size = new Size(200, 21);
		this.modeComboBox.Items.AddRange(new object[] {
			resources.GetString("modeComboBox.Items"),
			resources.GetString("modeComboBox.Items1"),
			resources.GetString("modeComboBox.Items2")});
		this.modeComboBox.SelectedIndexChanged += new EventHandler(OnModeChanged);
		this.sizeLabel.AutoSize = true;
		this.sizeLabel.Location = new Point(0, 114);
		this.sizeLabel.Name = "sizeLabel";
		resources.ApplyResources(this.sizeLabel, "sizeLabel");
		this.sizeUpDown.Location = new Point(0, 132);
		this.sizeUpDown.Maximum = 1048576;
		this.sizeUpDown.Name = "sizeUpDown";
		this.sizeUpDown.Size = new Size(100, 20);
		this.sizeUpDown.Value = 1024;
		this.Controls.Add(this.folderLabel);
		this.Controls.Add(this.folderTextBox);
		this.Controls.Add(this.browseButton);
		this.Controls.Add(this.modeLabel);
		this.Controls.Add(this.modeComboBox);
		this.Controls.Add(this.sizeLabel);
		this.Controls.Add(this.sizeUpDown);
		this.Name = "LogScheduleControl";
		this.Size = new Size(350, 185);
		((ISupportInitialize)this.sizeUpDown).EndInit();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
