using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TordeLor.Common;
using TordeLor.Common.UI;
using TordeLor.Common.Files;
using TordeLor.Controls.WinForms;
using TordeLor.Controls.WinForms.Layout;
using TordeLor.Engine.Component.Outlook;
using TordeLor.Component.Outlook.Native;
using TordeLor.Component.Outlook.Controls.WinForms;

internal sealed class OutlookRuleEditForm: Form
{
    #region Constructor
    public OutlookRuleEditForm(OutlookSetupComponent manager, OutlookExecutionContext context, OutlookManualFlags flags)
    {
        OutlookDisplayHelper.ApplyCulture(this, null);
        InitializeComponent();

        Icon = Images.IconMain;
        menuStart.Image = Images.ImageExit16;
        buttonOk.Image = Images.ImageStart16;
        buttonSave.Image = Images.ImageSave16;
        toolbarEdit.Image = Images.ImageEdit16;

        Controls.Remove(buttonCloseError);

        this.manager = manager;
        this.context = context;
        this.flags = flags;

        SetHasChanges(false);

        Text = context.Group.Name;
        layout = new ControlBinder(Controls);
        UpdateForm();
    }
    #endregion

    #region Protected methods
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }
    #endregion

    #region Auto generated code
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(OutlookRuleEditForm));
        this.layoutMain = new TableLayoutPanel();
        this.layoutTitle = new TableLayoutPanel();
        this.imageTitle = new PictureBox();
        this.labelTitle = new Label();
        this.layoutInput = new TableLayoutPanel();
        this.editInput = new Label();
        this.labelInput = new Label();
        this.toolbar = new TabbableToolStrip();
        this.toolbarEdit = new ToolStripButton();
        this.labelOutput = new Label();
        this.layoutLayout = new Panel();
        this.layoutButtons = new FlowLayoutPanel();
        this.menuStart = new Button();
        this.buttonOk = new Button();
        this.buttonSave = new Button();
        this.buttonCancel = new Button();
        this.buttonFinish = new Button();
        this.buttonCloseError = new Button();
        this.editError = new TextBox();
        this.layoutMain.SuspendLayout();
        this.layoutTitle.SuspendLayout();
        ((ISupportInitialize)(this.imageTitle)).BeginInit();
        this.layoutInput.SuspendLayout();
        this.toolbar.SuspendLayout();
        this.layoutButtons.SuspendLayout();
        this.SuspendLayout();
        // 
        // layoutMain
        // 
        resources.ApplyResources(this.layoutMain, "layoutMain");
        this.layoutMain.Controls.Add(this.layoutTitle, 0, 0);
        this.layoutMain.Controls.Add(this.layoutInput, 0, 1);
        this.layoutMain.Controls.Add(this.labelOutput, 0, 2);
        this.layoutMain.Controls.Add(this.layoutLayout, 0, 3);
        this.layoutMain.Name = "layoutMain";
        // 
        // layoutTitle
        // 
        resources.ApplyResources(this.layoutTitle, "layoutTitle");
        this.layoutTitle.Controls.Add(this.imageTitle, 0, 0);
        this.layoutTitle.Controls.Add(this.labelTitle, 1, 0);
        this.layoutTitle.Name = "layoutTitle";
        // 
        // imageTitle
        // 
        resources.ApplyResources(this.imageTitle, "imageTitle");
        this.imageTitle.Name = "imageTitle";
        this.imageTitle.TabStop = false;
        // 
        // labelTitle
        // 
        resources.ApplyResources(this.labelTitle, "labelTitle");
        this.labelTitle.Name = "labelTitle";
        // 
        // layoutInput
        // 
        resources.ApplyResources(this.layoutInput, "layoutInput");
        this.layoutInput.Controls.Add(this.editInput, 0, 0);
        this.layoutInput.Controls.Add(this.labelInput, 0, 1);
        this.layoutInput.Controls.Add(this.toolbar, 1, 1);
        this.layoutInput.Name = "layoutInput";
        // 
        // editInput
        // 
        this.editInput.BorderStyle = BorderStyle.Fixed3D;
        this.layoutInput.SetColumnSpan(this.editInput, 2);
        resources.ApplyResources(this.editInput, "editInput");
        this.editInput.Name = "editInput";
        // 
        // labelInput
        // 
        resources.ApplyResources(this.labelInput, "labelInput");
        this.labelInput.Name = "labelInput";
        // 
        // toolbar
        // 
        this.toolbar.CanOverflow = false;
        this.toolbar.GripStyle = ToolStripGripStyle.Hidden;
        this.toolbar.Items.AddRange(new ToolStripItem[] { this.toolbarEdit });
        this.toolbar.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
        resources.ApplyResources(this.toolbar, "toolbar");
        this.toolbar.Name = "toolbar";
        // 
        // toolbarEdit
        // 
        this.toolbarEdit.Alignment = ToolStripItemAlignment.Right;
        this.toolbarEdit.AutoToolTip = false;
        resources.ApplyResources(this.toolbarEdit, "toolbarEdit");
        this.toolbarEdit.Name = "toolbarEdit";
        this.toolbarEdit.Padding = new Padding(0, 4, 0, 0);
        this.toolbarEdit.Click += OnButtonOptionClick;
        // 
        // labelOutput
        // 
        this.labelOutput.BorderStyle = BorderStyle.Fixed3D;
        this.layoutMain.SetColumnSpan(this.labelOutput, 2);
        resources.ApplyResources(this.labelOutput, "labelOutput");
        this.labelOutput.Name = "labelOutput";
        // 
        // layoutLayout
        // 
        resources.ApplyResources(this.layoutLayout, "layoutLayout");
        this.layoutLayout.Name = "layoutLayout";
        // 
        // layoutButtons
        // 
        resources.ApplyResources(this.layoutButtons, "layoutButtons");
        this.layoutButtons.Controls.Add(this.menuStart);
        this.layoutButtons.Controls.Add(this.buttonOk);
        this.layoutButtons.Controls.Add(this.buttonSave);
        this.layoutButtons.Controls.Add(this.buttonCancel);
        this.layoutButtons.Controls.Add(this.buttonFinish);
        this.layoutButtons.Name = "layoutButtons";
        // 
        // menuStart
        // 
        this.menuStart.DialogResult = DialogResult.Cancel;
        resources.ApplyResources(this.menuStart, "menuStart");
        this.menuStart.Name = "menuStart";
        this.menuStart.UseVisualStyleBackColor = true;
        this.menuStart.Click += OnButtonCancelClick;
        // 
        // buttonOk
        // 
        resources.ApplyResources(this.buttonOk, "buttonOk");
        this.buttonOk.Name = "buttonOk";
        this.buttonOk.UseVisualStyleBackColor = true;
        this.buttonOk.Click += OnButtonOkClick;
        // 
        // buttonSave
        // 
        resources.ApplyResources(this.buttonSave, "buttonSave");
        this.buttonSave.Name = "buttonSave";
        this.buttonSave.UseVisualStyleBackColor = true;
        this.buttonSave.Click += OnButtonSaveClick;
        // 
        // buttonCancel
        // 
        this.buttonCancel.DialogResult = DialogResult.Cancel;
        resources.ApplyResources(this.buttonCancel, "buttonCancel");
        this.buttonCancel.Name = "buttonCancel";
        this.buttonCancel.UseVisualStyleBackColor = true;
        // 
        // buttonFinish
        // 
        this.buttonFinish.DialogResult = DialogResult.OK;
        resources.ApplyResources(this.buttonFinish, "buttonFinish");
        this.buttonFinish.Name = "buttonFinish";
        this.buttonFinish.UseVisualStyleBackColor = true;
        this.buttonFinish.Click += OnButtonOkClick;
        // 
        // buttonCloseError
        // 
        resources.ApplyResources(this.buttonCloseError, "buttonCloseError");
        this.buttonCloseError.Name = "buttonCloseError";
        this.buttonCloseError.UseVisualStyleBackColor = true;
        this.buttonCloseError.Click += OnButtonCloseErrorClick;
        // 
        // editError
        // 
        resources.ApplyResources(this.editError, "editError");
        this.editError.Name = "editError";
        this.editError.Leave += OnEditErrorLeave;
        // 
        // OutlookRuleForm
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = AutoScaleMode.Font;
        this.CancelButton = this.menuStart;
        this.Controls.Add(this.editError);
        this.Controls.Add(this.buttonCloseError);
        this.Controls.Add(this.layoutButtons);
        this.Controls.Add(this.layoutMain);
        this.DoubleBuffered = true;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "OutlookRuleForm";
        this.ShowInTaskbar = false;
        this.SizeGripStyle = SizeGripStyle.Show;
        this.Enter += OnFormEnter;
        this.layoutMain.ResumeLayout(false);
        this.layoutMain.PerformLayout();
        this.layoutTitle.ResumeLayout(false);
        this.layoutTitle.PerformLayout();
        ((ISupportInitialize)(this.imageTitle)).EndInit();
        this.layoutInput.ResumeLayout(false);
        this.layoutInput.PerformLayout();
        this.toolbar.ResumeLayout(false);
        this.toolbar.PerformLayout();
        this.layoutButtons.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private TableLayoutPanel layoutMain;
    private Label labelTitle;
    private TableLayoutPanel layoutInput;
    private Label editInput;
    private Label labelInput;
    private TabbableToolStrip toolbar;
    private ToolStripButton toolbarEdit;
    private Label labelOutput;
    private TableLayoutPanel layoutTitle;
    private PictureBox imageTitle;
    private FlowLayoutPanel layoutButtons;
    private Button buttonOk;
    private Button buttonSave;
    private Button buttonCancel;
    private Button menuStart;
    private Button buttonFinish;
    private Panel layoutLayout;
    private IContainer components;
    private Button buttonCloseError;
    private TextBox editError;
    #endregion

    #region
    public bool HasChanges()
    {
        return hasChanges;
    }

    private void SetHasChanges(bool value)
    {
        hasChanges = value;
        buttonSave.Enabled = value;
    }
    #endregion

    #region Overrides
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        SuspendLayout();
        labelTitle.Font = new Font(labelTitle.Font, FontStyle.Bold);
        buttonCloseError.Font = new Font(buttonCloseError.Font, FontStyle.Bold);

        OnFormSizeChanged();
        ResumeLayout();
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        if (layoutControl != null) layoutControl.ResumeLayout();
    }
    #endregion

    #region Private
    private void UpdateForm()
    {
        const OutlookManualFlags consumeFlags = OutlookManualFlags.CustomizationInput | OutlookManualFlags.CustomizationOutput | OutlookManualFlags.OptionsInput | OutlookManualFlags.Error;

        SuspendLayout();
        layout.Apply();
        bool enableUpdateForm = true;

        if (context.Rule.RuleType == OutlookRuleType.Utility || (flags & consumeFlags) != 0)
        {
            if ((flags & OutlookManualFlags.CustomizationOutput) != 0)
            {
                if (context.MessagesCount != 0)
                {
                    labelInput.Text = String.Format(Resources2.TextResource11, context.MessagesCount);
                    layoutInput.Visible = true;
                }
                else
                {
                    layoutInput.Visible = false;
                }

                toolbar.Visible = false;
                layoutInput.SetColumnSpan(labelInput, 2);
            }
            else
            {
                layoutInput.Visible = false;
            }
        }
        else
        {        
            layoutInput.SetColumnSpan(labelInput, 1);
            toolbar.Visible = true;
            layoutInput.Visible = true;

            if (context.Folders == null && context.Emails == null)
            {
                labelInput.Text = Resources2.TextResource56;
                labelInput.ForeColor = Color.Red;
                enableUpdateForm = false;
            }
            else
            {
                labelInput.ForeColor = SystemColors.ControlText;
                if (context.Folders != null) labelInput.Text = OutlookDisplayHelper.FormatCheckDescription(null, context.Folders, DescriptionMode.Storages);
                else if (context.Emails != null) labelInput.Text = OutlookDisplayHelper.FormatRecipients(manager.Logon, context.Emails);
            }
        }

        UpdateForm(enableUpdateForm);

        if ((flags & OutlookManualFlags.Error) != 0)
        {
            AcceptButton = buttonFinish;
            CancelButton = buttonCancel;
            menuStart.Visible = false;
            buttonSave.Visible = false;
            buttonOk.Visible = false;
            buttonFinish.Visible = true;
            buttonCancel.Visible = true;
        }
        else
        {
            AcceptButton = null;
            CancelButton = menuStart;
            menuStart.Visible = true;
            buttonOk.Visible = true;
            buttonSave.Visible = true;
        }

        using (SchemaFile file = SchemaFile.Open(context.Rule.Schema))
        {
            Image image = file.ReadImage(32, 32, false);
            imageTitle.Image = image;
            imageTitle.Visible = image != null;
        }

        labelTitle.Text = context.Rule.Description;
        layout.End();
        ResumeLayout();
    }

    private void OnFormSizeChanged()
    {
        this.Height = (Size.Height - ClientSize.Height) + this.Padding.Vertical +
            layoutMain.Top + (layoutTitle.Visible ? layoutTitle.Height + layoutTitle.Margin.Vertical : 0) +
            (layoutInput.Visible ? layoutInput.Height + layoutInput.Margin.Vertical : 0) +
            (labelOutput.Visible ? labelOutput.Height + labelOutput.Margin.Vertical : 0) +
            (layoutControl != null ? layoutControl.Height + layoutControl.Margin.Vertical : 0) +
            layoutLayout.Margin.Vertical + layoutButtons.Top - layoutMain.Top - layoutMain.Height + layoutButtons.Height + ClientSize.Height - layoutButtons.Top - layoutButtons.Height;
    }

    private void OnRuleExternalsChanged(IOutlookRule rule)
    {
        OutlookRuleManager.SchemaItem item = ((OutlookRule)rule).SchemaItem;
        if (item.Layout != null)
        {
            layoutControl = LayoutForm.Create(item.Layout, item.LayoutLocalization, item.ExternalsLocalization);
            layoutControl.SuspendLayout();
            if (rule.Externals != null) layoutControl.Externals = rule.Externals.Clone();
            layoutControl.InternalProperties[typeof(IOutlookLogon)] = manager.Logon;

            layoutControl.Dock = DockStyle.Top;
            layoutControl.Parent = layoutLayout;

            layoutControl.UpdateControls();
        }
    }

    private void UpdateForm(bool value)
    {
        if (value)
        {
            if (layoutControl == null)
            {
                OnRuleExternalsChanged(context.Rule);
                if (layoutControl != null)
                {
                    layoutControl.ValueChanged += OnLayoutControlValueChanged;
                    layoutLayout.Visible = true;
                }
            }
            if (layoutControl != null)
            {
                UpdateOutput();
                buttonOk.Enabled = !layoutControl.HasErrors;
                return;
            }
            buttonOk.Enabled = true;
        }
        else
        {
            buttonOk.Enabled = false;
        }
    }

    private void UpdateOutput()
    {
        if (layoutControl != null)
        {
            if (context.Rule.CompareExternals(layoutControl.Externals)) return;
            context.SetExternals(layoutControl.Externals);
            SetHasChanges(true);
        }
    }

    private void OnLayoutControlValueChanged(object source, FormValueChangedEventArgs e)
    {
        if (layoutControl != null)
        {
            buttonOk.Enabled = !layoutControl.HasErrors;
        }
        SetHasChanges(true);
    }

    private void OnFormEnter(object sender, EventArgs e)
    {
        editError.Select();
    }

    private void SaveGroup(IOutlookGroup group)
    {
        string ruleFileName = OutlookSetupComponent.GetSettingsFile() + OutlookPath.Separator + group.Id.ToString(OutlookPath.GuidFormat);
        group.Save(ruleFileName);
        manager.GetGroupStore().GetManager().UpdateGroup(group);
        group.IsChanged = false;
    }
    #endregion

    #region Event handlers
    private void OnButtonOkClick(object sender, EventArgs e)
    {
        if (context != null) context.IsDebugEnabled = ModifierKeys == Keys.Control;

        if ((flags & OutlookManualFlags.Error) != 0) SaveChanges();
        else UpdateRule();

        DialogResult = DialogResult.OK;
        Close();
    }

    private void UpdateRule()
    {
        UpdateOutput();

        context.Rule.UpdateExternals(context.Externals);
        ((IOutlookObjectWithFolders)context.Rule).Folders = context.Folders;
        ((IOutlookObjectWithEmails)context.Rule).Emails = context.Emails;
        context.Rule.IsAllowSecureChange = context.IsAllowSecureChange;
        context.Rule.IsIgnoreErrors = context.IgnoreErrors;
        context.Rule.IsExpandGroups = context.ExpandGroups;
        context.Rule.IsDebugEnabled = context.IsDebugEnabled;
    }

    private void SaveChanges()
    {
        if (HasChanges())
        {
            UpdateRule();
            SaveGroup(context.Group);
        }

        SetHasChanges(false);
    }

    private void OnButtonSaveClick(object sender, EventArgs e)
    {
        SaveChanges();
    }

    private void OnButtonOptionClick(object sender, EventArgs e)
    {
        if (context.Rule.RuleType == OutlookRuleType.Rule)
        {
            IOutlookControl control = (IOutlookControl)new ComponentControlFactory().CreateControl(context.Rule.InputType, false);
            if (control != null)
            {
                control.Logon = manager.Logon;
                control.Properties = SaveData();
                if (!String.IsNullOrEmpty(context.Rule.InputDescription)) control.InputDescription = context.Rule.InputDescription + ":";
                ComponentPropertiesForm form = new ComponentPropertiesForm(control);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    LoadData(control.Properties);
                    UpdateRule();
                    UpdateOutput();

                    UpdateForm();
                    SetHasChanges(true);

                    if (layoutControl != null)
                    {
                        layoutControl.ResumeLayout();
                        layoutLayout.Visible = true;
                        OnFormSizeChanged();
                    }
                }
            }
        }
    }

    private void LoadData(DataCollection[] data)
    {
        if (data.Length > 0)
        {
            DataCollection properties = data[0];
            IOutlookLogon logon = manager.Logon;

            context.IgnoreErrors = properties.Get<bool>(OutlookExecutionContext.OptionsIgnoreErrorsProperty, true);
            context.ExpandGroups = properties.Get<bool>(OutlookExecutionContext.OptionsExpandGroupsProperty, false);
            context.IsAllowSecureChange = properties.Get<bool>(OutlookExecutionContext.OptionsIsAllowSecureChangeProperty, false);

            string[] emails = properties.Get<string[]>(OutlookMenu.RuleDialogEmailsProperty);
            context.SetEmails(OutlookEmailsConverter.CreateEmailsFromStrings(logon, emails, true));

            string[] folders = properties.Get<string[]>(OutlookMenu.RuleDialogFoldersProperty);
            context.SetFolders(OutlookItemsConverter.CreateItemsFromStrings(logon, folders, true));
        }
    }

    private DataCollection[] SaveData()
    {
        DataCollection properties = new DataCollection();
        IOutlookLogon logon = manager.Logon;
        properties[OutlookManager.CurrentProfileProperty] = logon.CurrentProfile;

        properties[OutlookExecutionContext.OptionsIgnoreErrorsProperty] = context.IgnoreErrors;
        properties[OutlookExecutionContext.OptionsExpandGroupsProperty] = context.ExpandGroups;
        properties[OutlookExecutionContext.OptionsIsDebugEnabledProperty] = context.IsDebugEnabled;
        properties[OutlookExecutionContext.OptionsIsAllowSecureChangeProperty] = context.IsAllowSecureChange;

        properties[OutlookMenu.RuleDialogFoldersProperty] = OutlookItemsConverter.CreateStringsFromItems(logon, context.Folders);
        properties[OutlookMenu.RuleDialogEmailsProperty] = OutlookEmailsConverter.CreateStringsFromEmails(logon, context.Emails);

        DataCollection[] value = new DataCollection[1];
        value[0] = properties;
        return value;
    }

    private void OnButtonCancelClick(object sender, EventArgs e)
    {
        if (HasChanges())
        {
            string text = String.Format(Resources2.TextResource15, Resources2.TextResource87, Resources2.TextResource40);
            if (MessageBox.Show(text, Globals.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                SaveChanges();
            }
        }

        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void OnEditErrorLeave(object sender, EventArgs e)
    {
        editError.TabStop = false;
        editError.Visible = false;
    }

    private void OnButtonCloseErrorClick(object sender, EventArgs e)
    {
    }
    #endregion

    #region Dependencies
    private readonly OutlookSetupComponent manager;
    private readonly OutlookExecutionContext context;
    private readonly ControlBinder layout;
    private readonly OutlookManualFlags flags;
    private LayoutForm layoutControl;
    private bool hasChanges;
    #endregion
}
