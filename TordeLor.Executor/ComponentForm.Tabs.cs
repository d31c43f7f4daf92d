using System;
using System.Drawing;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Common.Files;
using TordeLor.Common.UI;

internal sealed partial class ComponentForm
{
    /// <summary>
    /// One tab per component that has a properties control for the schema's input; all of them
    /// edit the same properties.
    /// </summary>
    public ComponentForm(string schemaFile, DataCollection properties)
        : this()
    {
        componentData = properties;
        DataCollection metadata;
        using (SchemaFile schema = SchemaFile.Open(schemaFile))
        {
            metadata = schema.ReadMetadata() ?? new DataCollection();
        }
        Text = metadata.Get<string>(StorageFile.DataName, System.IO.Path.GetFileNameWithoutExtension(schemaFile));
        string iterator = metadata.Get<string>(SchemaFile.DataInput);
        foreach (ComponentInfo info in ComponentInfo.Loaded)
        {
            IComponentPropertiesControl icontrol;
            try
            {
                icontrol = info.CreateControl(iterator, Platform.WinForms);
            }
            catch (NotSupportedException)
            {
                icontrol = null;
            }
            if (icontrol == null)
            {
                continue;
            }
            icontrol.Properties = new DataCollection[] { componentData };
            icontrol.InitializeUI();
            icontrol.PropertiesChanged += PropertiesChanged;
            Control control = (Control)icontrol;
            control.Dock = DockStyle.Fill;
            TabPage tabPage = new TabPage(icontrol.DisplayName);
            tabPage.Controls.Add(control);
            this.tabControl.TabPages.Add(tabPage);
        }
    }

    private void InitializeComponent()
    {
        this.okButton = new Button();
        this.cancelButton = new Button();
        this.tabControl = new TabControl();
        this.SuspendLayout();
        this.tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.tabControl.Location = new Point(12, 12);
        this.tabControl.Size = new Size(476, 539);
        this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.okButton.DialogResult = DialogResult.OK;
        this.okButton.Location = new Point(332, 563);
        this.okButton.Size = new Size(75, 25);
        this.okButton.Text = "OK";
        this.okButton.UseVisualStyleBackColor = true;
        this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.cancelButton.DialogResult = DialogResult.Cancel;
        this.cancelButton.Location = new Point(413, 563);
        this.cancelButton.Size = new Size(75, 25);
        this.cancelButton.Text = "Cancel";
        this.cancelButton.UseVisualStyleBackColor = true;
        this.AcceptButton = this.okButton;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new Size(500, 600);
        this.Controls.Add(this.tabControl);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.cancelButton);
        this.MinimizeBox = false;
        this.ShowIcon = false;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.ResumeLayout(false);
    }

    private void PropertiesChanged(object sender, EventArgs e)
    {
        PropertiesChanged(true);
    }

    /// <summary>
    /// OK stays off while any tab holds invalid properties.
    /// </summary>
    private void PropertiesChanged(bool changed)
    {
        hasChanges |= changed;
        bool invalid = false;
        foreach (TabPage tabPage in this.tabControl.TabPages)
        {
            invalid |= tabPage.Controls.Count > 0 && ((IComponentPropertiesControl)tabPage.Controls[0]).Invalid;
        }
        this.okButton.Enabled = !invalid;
    }

    /// <summary>
    /// Places the form where it was last closed and opens the tab that was open then.
    /// </summary>
    private void ReadSettings()
    {
        UserSettings settings = UserSettings.LoadSettings();
        if (settings.HasWindowPosition())
        {
            StartPosition = FormStartPosition.Manual;
            Bounds = new Rectangle(settings.GetLeft(), settings.GetTop(), settings.GetWidth(), settings.GetHeight());
        }
        else
        {
            Size = new Size(settings.GetWidth(), settings.GetHeight());
        }
        WindowState = settings.GetWindowState();
        foreach (TabPage tabPage in this.tabControl.TabPages)
        {
            if (tabPage.Text == settings.GetDisplayName())
            {
                this.tabControl.SelectedTab = tabPage;
            }
        }
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        UserSettings settings = UserSettings.LoadSettings();
        Rectangle bounds = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
        settings.SetLeft(bounds.Left);
        settings.SetTop(bounds.Top);
        settings.SetWidth(bounds.Width);
        settings.SetHeight(bounds.Height);
        settings.SetWindowState(WindowState == FormWindowState.Minimized ? FormWindowState.Normal : WindowState);
        settings.SetDisplayName(this.tabControl.SelectedTab == null ? null : this.tabControl.SelectedTab.Text);
        UserSettings.SaveSettings();
        base.OnFormClosing(e);
    }
}
