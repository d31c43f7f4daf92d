/*
 * Three modal Windows Forms dialogs take their layout and text from resources. The first lets the
 * user check folder items for a rule in a folder tree, the second shows product information with
 * website and help buttons, and the third edits the log folder, mode and size. Callers set values
 * before showing a dialog and read them back after it closes, and the OK and Cancel buttons close
 * it through their DialogResult.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Controls.WinForms;
using TordeLor.Engine.Component.Outlook;

internal sealed class RuleItemsDialog : Form
{
    private OutlookRule rule;
    private IOutlookLogon logon;
    private IOutlookCheckItem[] checkItems;
    private IContainer components;
    private OutlookFolderTree2 folderTree;
    private Label descriptionLabel;
    private Panel buttonPanel;
    private Button cancelButton;
    private Button okButton;

    public RuleItemsDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Reads the tree's current check state, so after the user edits it the result can differ from
    /// the array given to Load.
    /// </summary>
    public IOutlookCheckItem[] GetCheckItems()
    {
        return this.folderTree.GetCheckedItems();
    }

    public OutlookRule GetRule()
    {
        return this.rule;
    }

    /// <summary>
    /// Stores the logon, rule and initial checks, then fills the folder tree with them; call it
    /// before showing the dialog, since the tree is empty until then.
    /// </summary>
    public void Load(IOutlookLogon logon, OutlookRule rule, IOutlookCheckItem[] checkItems)
    {
        this.logon = logon;
        this.rule = rule;
        this.checkItems = checkItems;
        this.folderTree.Load(this.logon, this.checkItems);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(RuleItemsDialog));
        this.folderTree = new OutlookFolderTree2();
        this.descriptionLabel = new Label();
        this.buttonPanel = new Panel();
        this.cancelButton = new Button();
        this.okButton = new Button();
        this.buttonPanel.SuspendLayout();
        this.SuspendLayout();
        resources.ApplyResources(this.folderTree, ResourceStrings.GetString(-2085464074));
        this.folderTree.Name = ResourceStrings.GetString(-2085464074);
        resources.ApplyResources(this.descriptionLabel, ResourceStrings.GetString(-2085466332));
        this.descriptionLabel.Name = ResourceStrings.GetString(-2085466332);
        this.buttonPanel.Controls.Add(this.cancelButton);
        this.buttonPanel.Controls.Add(this.okButton);
        resources.ApplyResources(this.buttonPanel, ResourceStrings.GetString(-2085464193));
        this.buttonPanel.Name = ResourceStrings.GetString(-2085464193);
        resources.ApplyResources(this.cancelButton, ResourceStrings.GetString(-2085466359));
        this.cancelButton.DialogResult = DialogResult.Cancel;
        this.cancelButton.Name = ResourceStrings.GetString(-2085466359);
        this.cancelButton.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.okButton, ResourceStrings.GetString(-2085462035));
        this.okButton.DialogResult = DialogResult.OK;
        this.okButton.Name = ResourceStrings.GetString(-2085462035);
        this.okButton.UseVisualStyleBackColor = true;
        resources.ApplyResources(this, ResourceStrings.GetString(-2085464289));
        this.AutoScaleMode = AutoScaleMode.Font;
        this.CancelButton = this.cancelButton;
        this.Controls.Add(this.folderTree);
        this.Controls.Add(this.descriptionLabel);
        this.Controls.Add(this.buttonPanel);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = ResourceStrings.GetString(-2085466113);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.buttonPanel.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}

internal sealed class AboutDialog : Form
{
    private IContainer components;
    private PictureBox pictureBox;
    private AboutPanel aboutPanel;
    private Button okButton;
    private Button websiteButton;
    private Button helpButton;

    public AboutDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// F1 and other help requests reuse the help button's handler, so they also show help and close
    /// the dialog.
    /// </summary>
    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
        this.helpButton.PerformClick();
    }

    private void OnWebsiteButtonClick(object sender, EventArgs e)
    {
        // Any failure from Process.Start is ignored, so the dialog stays open and nothing is
        // reported.
        try
        {
            Process.Start(ResourceStrings.GetString(-2085466645));
        }
        catch
        {
        }
    }

    private void OnHelpButtonClick(object sender, EventArgs e)
    {
        Utilities.ShowHelp(null, true);
        Close();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(AboutDialog));
        this.pictureBox = new PictureBox();
        this.okButton = new Button();
        this.aboutPanel = new AboutPanel();
        this.websiteButton = new Button();
        this.helpButton = new Button();
        ((ISupportInitialize)this.pictureBox).BeginInit();
        this.SuspendLayout();
        resources.ApplyResources(this.pictureBox, ResourceStrings.GetString(-2085465499));
        this.pictureBox.Name = ResourceStrings.GetString(-2085465499);
        this.pictureBox.TabStop = false;
        resources.ApplyResources(this.okButton, ResourceStrings.GetString(-2085464238));
        this.okButton.DialogResult = DialogResult.OK;
        this.okButton.Name = ResourceStrings.GetString(-2085464238);
        this.okButton.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.aboutPanel, ResourceStrings.GetString(-2085466664));
        this.aboutPanel.Name = ResourceStrings.GetString(-2085466664);
        resources.ApplyResources(this.websiteButton, ResourceStrings.GetString(-2085466675));
        this.websiteButton.Name = ResourceStrings.GetString(-2085466675);
        this.websiteButton.UseVisualStyleBackColor = true;
        this.websiteButton.Click += new EventHandler(OnWebsiteButtonClick);
        resources.ApplyResources(this.helpButton, ResourceStrings.GetString(-2085466703));
        this.helpButton.Name = ResourceStrings.GetString(-2085466703);
        this.helpButton.UseVisualStyleBackColor = true;
        this.helpButton.Click += new EventHandler(OnHelpButtonClick);
        resources.ApplyResources(this, ResourceStrings.GetString(-2085464289));
        this.AutoScaleMode = AutoScaleMode.Font;
        this.CancelButton = this.okButton;
        this.Controls.Add(this.helpButton);
        this.Controls.Add(this.websiteButton);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.aboutPanel);
        this.Controls.Add(this.pictureBox);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = ResourceStrings.GetString(-2085466720);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        ((ISupportInitialize)this.pictureBox).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}

internal sealed class LogSettingsDialog : Form
{
    private IContainer components;
    private LogScheduleControl logScheduleControl;
    private Button cancelButton;
    private Button okButton;

    public LogSettingsDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// These getters and setters pass straight through to the embedded log schedule control, so
    /// values set before ShowDialog appear in it and the user's edits are read back afterwards
    /// whichever button closed the dialog.
    /// </summary>
    public string GetLogFolder()
    {
        return this.logScheduleControl.LogFolder;
    }

    public void SetLogFolder(string value)
    {
        this.logScheduleControl.LogFolder = value;
    }

    public Tracer.Mode GetLogMode()
    {
        return this.logScheduleControl.LogMode;
    }

    public void SetLogMode(Tracer.Mode value)
    {
        this.logScheduleControl.LogMode = value;
    }

    public int GetLogSize()
    {
        return this.logScheduleControl.LogSize;
    }

    public void SetLogSize(int value)
    {
        this.logScheduleControl.LogSize = value;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(LogSettingsDialog));
        this.logScheduleControl = new LogScheduleControl();
        this.cancelButton = new Button();
        this.okButton = new Button();
        this.SuspendLayout();
        resources.ApplyResources(this.logScheduleControl, ResourceStrings.GetString(-2085462532));
        this.logScheduleControl.LogFolder = string.Empty;
        this.logScheduleControl.MinimumSize = new Size(350, 185);
        this.logScheduleControl.Name = ResourceStrings.GetString(-2085462532);
        resources.ApplyResources(this.cancelButton, ResourceStrings.GetString(-2085464211));
        this.cancelButton.DialogResult = DialogResult.Cancel;
        this.cancelButton.Name = ResourceStrings.GetString(-2085464211);
        this.cancelButton.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.okButton, ResourceStrings.GetString(-2085464238));
        this.okButton.DialogResult = DialogResult.OK;
        this.okButton.Name = ResourceStrings.GetString(-2085464238);
        this.okButton.UseVisualStyleBackColor = true;
        resources.ApplyResources(this, ResourceStrings.GetString(-2085464289));
        this.AutoScaleMode = AutoScaleMode.Font;
        this.CancelButton = this.cancelButton;
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.cancelButton);
        this.Controls.Add(this.logScheduleControl);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = ResourceStrings.GetString(-2085462557);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.ResumeLayout(false);
    }
}
