/*
 * Provides a WinForms editor where the user picks an Outlook profile, a list of recipient
 * addresses and two flags, all kept in a DataCollection array. Addresses are held in one of two
 * fields: resolved IOutlookCheckEmail objects when the Logon is connected, or raw strings held
 * until a connection lets UpdateUI, GetPropertiesDescription or the Properties setter resolve
 * them. Assigning Properties loads the fields, and InitializeUI then fills the combo box, grid and
 * checkboxes. Reading Properties writes the field values back into the collection. The browse and
 * remove actions edit the grid, and each grid row carries its address object in Tag so the list
 * can be rebuilt from the rows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using TordeLor.Common.UI;
using TordeLor.Common;
using TordeLor.Component.Outlook;
using TordeLor.Component.Outlook.Native;
using TordeLor.Controls.WinForms;
using TordeLor.Engine.Component.Outlook;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
    public class SelectProfileAddressesCtrl : OutlookProfileCtrl, IComponentPropertiesControl, IOutlookAddressControl, IOutlookControl
    {
        #region Constructor
        #region SelectProfileAddressesCtrl() ##############################################################
        /// <summary>
        /// Logon comes from OutlookExecutor.Logon rather than being passed in. The remove and
        /// browse buttons get their images here because InitializeComponent must first have created
        /// them.
        /// </summary>
        public SelectProfileAddressesCtrl()
        {
            this.InitializeComponent();

            // The binder is built over the Controls collection as it stands after
            // InitializeComponent. InitializeUI brackets each refresh with its SaveState and
            // RestoreState.
            this.controlBinder               = new ControlBinder(this.Controls);
            this.Logon                       = OutlookExecutor.Logon;
            this.removeToolStripButton.Image = Images.ImageDelete16;
            this.browseToolStripButton.Image = Images.ImageBrowse16;
        }
        #endregion
        #endregion
        #region Dispose(bool disposing) ###################################################################
        /// <summary>
        /// Disposes the designer container only on an explicit Dispose, not from a finalizer, and
        /// then lets the base class release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Windows Form Designer generated code
        #region InitializeComponent() #####################################################################
        /// <summary>
        /// Each control takes its layout and text from the resource file under the same key that is
        /// assigned to its Name. The handlers for the combo box, both checkboxes and both toolbar
        /// buttons are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = 
                new System.ComponentModel.ComponentResourceManager(typeof(SelectProfileAddressesCtrl));
            this.ignoreErrorsCheckBox = new System.Windows.Forms.CheckBox();
            this.profileLabel = new System.Windows.Forms.Label();
            this.profilesComboBox = new System.Windows.Forms.ComboBox();
            this.putAllInBccCheckBox = new System.Windows.Forms.CheckBox();
            this.addressesDataGridView = new System.Windows.Forms.DataGridView();
            this.typeColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.emailColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.addressesToolStrip = new TordeLor.Controls.WinForms.TabbableToolStrip();
            this.inputDescriptionLabel = new System.Windows.Forms.ToolStripLabel();
            this.browseToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.removeToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.profilesPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.addressesDataGridView)).BeginInit();
            this.addressesToolStrip.SuspendLayout();
            this.profilesPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ignoreErrorsCheckBox
            // 
            resources.ApplyResources(this.ignoreErrorsCheckBox, "acdCheckBox");
            this.ignoreErrorsCheckBox.Name = "acdCheckBox";
            this.ignoreErrorsCheckBox.UseVisualStyleBackColor = true;
            this.ignoreErrorsCheckBox.CheckedChanged += new System.EventHandler(this.ignoreErrorsCheckBoxOnCheckedChanged);
            // 
            // profileLabel
            // 
            resources.ApplyResources(this.profileLabel, "aceLabel");
            this.profileLabel.Name = "aceLabel";
            // 
            // profilesComboBox
            // 
            resources.ApplyResources(this.profilesComboBox, "acfComboBox");
            this.profilesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.profilesComboBox.FormattingEnabled = true;
            this.profilesComboBox.Name = "acfComboBox";
            this.profilesComboBox.SelectedIndexChanged += 
                new System.EventHandler(this.profilesComboBoxOnSelectedIndexChanged);
            // 
            // putAllInBccCheckBox
            // 
            resources.ApplyResources(this.putAllInBccCheckBox, "aciCheckBox");
            this.putAllInBccCheckBox.Name = "aciCheckBox";
            this.putAllInBccCheckBox.UseVisualStyleBackColor = true;
            this.putAllInBccCheckBox.CheckedChanged += 
                new System.EventHandler(this.putAllInBccCheckBoxOnCheckedChanged);
            // 
            // addressesDataGridView
            // 
            this.addressesDataGridView.AllowUserToAddRows = false;
            this.addressesDataGridView.AllowUserToDeleteRows = false;
            this.addressesDataGridView.AllowUserToResizeRows = false;
            this.addressesDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.addressesDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.addressesDataGridView.CellBorderStyle = 
                System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.addressesDataGridView.ColumnHeadersBorderStyle = 
                System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            resources.ApplyResources(this.addressesDataGridView, "acjDataGridView");
            this.addressesDataGridView.ColumnHeadersHeightSizeMode = 
                System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.addressesDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.typeColumn,
            this.nameColumn,
            this.emailColumn});
            this.addressesDataGridView.Cursor = System.Windows.Forms.Cursors.Default;
            this.addressesDataGridView.Name = "acjDataGridView";
            this.addressesDataGridView.RowHeadersVisible = false;
            this.addressesDataGridView.RowTemplate.Height = 16;
            this.addressesDataGridView.SelectionMode = 
                System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.addressesDataGridView.StandardTab = true;
            // 
            // typeColumn
            // 
            this.typeColumn.AutoSizeMode = 
                System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.typeColumn, 
                "aclDataGridViewImageColumn");
            this.typeColumn.Name = "aclDataGridViewImageColumn";
            this.typeColumn.ReadOnly = true;
            // 
            // nameColumn
            // 
            this.nameColumn.AutoSizeMode = 
                System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.nameColumn, 
                "acmDataGridViewTextBoxColumn");
            this.nameColumn.Name = "acmDataGridViewTextBoxColumn";
            this.nameColumn.ReadOnly = true;
            // 
            // emailColumn
            // 
            this.emailColumn.AutoSizeMode = 
                System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.emailColumn, 
                "acnDataGridViewTextBoxColumn");
            this.emailColumn.Name = "acnDataGridViewTextBoxColumn";
            this.emailColumn.ReadOnly = true;
            // 
            // addressesToolStrip
            // 
            resources.ApplyResources(this.addressesToolStrip, "acoTabbableToolStrip");
            this.addressesToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.addressesToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.inputDescriptionLabel,
            this.browseToolStripButton,
            this.removeToolStripButton});
            this.addressesToolStrip.Name = "acoTabbableToolStrip";
            // 
            // inputDescriptionLabel
            // 
            this.inputDescriptionLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.inputDescriptionLabel.Margin = new System.Windows.Forms.Padding(0);
            this.inputDescriptionLabel.Name = "aciToolStripLabel";
            resources.ApplyResources(this.inputDescriptionLabel, "aciToolStripLabel");
            // 
            // browseToolStripButton
            // 
            this.browseToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.browseToolStripButton, "adaToolStripButton");
            this.browseToolStripButton.Margin = new System.Windows.Forms.Padding(0);
            this.browseToolStripButton.Name = "adaToolStripButton";
            this.browseToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.browseToolStripButton.Click += new System.EventHandler(this.browseToolStripButtonOnClick);
            // 
            // removeToolStripButton
            // 
            this.removeToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.removeToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.removeToolStripButton, "acyToolStripButton");
            this.removeToolStripButton.Margin = new System.Windows.Forms.Padding(0);
            this.removeToolStripButton.Name = "acyToolStripButton";
            this.removeToolStripButton.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.removeToolStripButton.Click += new System.EventHandler(this.removeToolStripButtonOnClick);
            // 
            // profilesPanel
            // 
            this.profilesPanel.Controls.Add(this.profileLabel);
            this.profilesPanel.Controls.Add(this.profilesComboBox);
            resources.ApplyResources(this.profilesPanel, "acbPanel");
            this.profilesPanel.Name = "acbPanel";
            // 
            // SelectUserCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.addressesDataGridView);
            this.Controls.Add(this.addressesToolStrip);
            this.Controls.Add(this.profilesPanel);
            this.Controls.Add(this.putAllInBccCheckBox);
            this.Controls.Add(this.ignoreErrorsCheckBox);
            this.Name = "SelectUserCtrl";
            ((System.ComponentModel.ISupportInitialize)(this.addressesDataGridView)).EndInit();
            this.addressesToolStrip.ResumeLayout(false);
            this.addressesToolStrip.PerformLayout();
            this.profilesPanel.ResumeLayout(false);
            this.profilesPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
        #region Properties
        #region DisplayName ###############################################################################
        /// <summary>
        /// Also passed as both title strings to EditCheckEmails in the browse handler.
        /// </summary>
        public string DisplayName
        {
            get => Resources2.TextResource35;
        }
        #endregion
        #region Description ###############################################################################
        public string Description
        {
            get => Resources2.TextResource34;
        }
        #endregion
        #region InputDescription ##########################################################################
        /// <summary>
        /// Keeps the raw value but shows the label only when its text is non-empty. A null value
        /// becomes empty label text, so both null and empty hide the label.
        /// </summary>
        public string InputDescription
        {
            get => this.inputDescription;
            set
            {
                this.inputDescription = value;
                if (!String.IsNullOrEmpty(this.inputDescription))
                {
                    this.inputDescriptionLabel.Text = this.inputDescription;
                }
                else
                {
                    this.inputDescriptionLabel.Text = String.Empty;
                }
                this.inputDescriptionLabel.Visible = !String.IsNullOrEmpty(this.inputDescriptionLabel.Text);
            }
        }
        #endregion
        #region Invalid ###################################################################################
        /// <summary>
        /// Starts out invalid and clears that only when the base check passes and at least one
        /// address exists. When only the unresolved strings are present, they are converted on the
        /// spot just for this check and the result is not stored. Any exception from the base check
        /// or from the conversion counts as invalid and does not escape the getter.
        /// </summary>
        public override bool Invalid
        {
            get
            {
                IOutlookCheckEmail[] emails = null;
                Boolean invalid = true;

                try
                {
                    if (!base.Invalid)
                    {
                        emails = this.addresses;
                        if (emails == null)
                        {
                            if (this.addressesStrings != null)
                            {
                                emails = OutlookEmailsConverter.CreateEmailsFromStrings(
                                    this.Logon, this.AddressesStrings, true);
                            }
                        }
                        if ((emails != null) && (emails.Length > 0))
                        {
                            invalid = false;
                        }
                    }
                }
                catch (Exception)
                {
                    invalid = true;
                }
                return (invalid);
            }
        }
        #endregion
        #region Properties ################################################################################
        /// <summary>
        /// Reading this flushes the editor's fields into the stored collections before returning
        /// them, so a caller only sees the user's edits by reading it.
        /// </summary>
        public DataCollection[] Properties
        {
            get
            {
                ProfileName           = this.profileName;
                // When no resolved list exists, the strings still waiting for resolution are saved
                // as they are. Otherwise the resolved addresses are turned back into strings.
                // Example: after a disconnected load of two strings, addresses is null, so those
                // two strings are written back unchanged.
                this.AddressesStrings = ((this.addresses == null) && (this.addressesStrings != null))
                    ? this.addressesStrings
                    : OutlookEmailsConverter.CreateStringsFromEmails(this.Logon, this.addresses);
                // The executor's run reads the addresses as its Object parameter.
                this.SetProperty(CliTag.Object, this.AddressesStrings);
                this.IgnoreErrors     = this.ignoreErrors;
                this.CommonOption     = this.putAllAddressesInBCC;

                return(this.properties);
            }
            // Null or empty input is replaced by a single new collection, so the array is never
            // empty after this setter runs.
            set
            {
                if ((value != null) && (value.Length > 0))
                {
                    // ObjectNull replaces null entries with new collections and passes every other
                    // entry through Clone.
                    this.properties = Array.ConvertAll<DataCollection, DataCollection>(value, ObjectNull);
                }
                else
                {
                    this.properties = new DataCollection[] { new DataCollection() };
                }
                // The fields are loaded from the new collections through the wrapper properties,
                // and only after the array has been replaced.
                this.ignoreErrors             = this.IgnoreErrors;
                this.putAllAddressesInBCC = this.CommonOption;
                this.profileName          = this.ProfileName;

                // With a live connection, the stored strings are resolved at once and the waiting
                // field is cleared. Without one, resolution is put off and the strings are kept.
                // Either way, at least one of addresses and addressesStrings is null afterwards.
                if (this.Logon.IsConnected)
                {
                    this.addresses        = OutlookEmailsConverter.CreateEmailsFromStrings(
                        this.Logon, this.AddressesStrings, true);
                    this.addressesStrings = null;
                }
                else
                {
                    this.addresses        = null;
                    this.addressesStrings = this.AddressesStrings;
                }
            }
        }
        #endregion
        #region CommonOption ##############################################################################
        /// <summary>
        /// Holds the put-all-in-BCC flag in the property collection; a missing value reads as
        /// false.
        /// </summary>
        private bool CommonOption
        {
            get => this.GetProperty<bool>(ResourceStrings.GetString(-2085464658), false);
            set => this.SetProperty<bool>(ResourceStrings.GetString(-2085464658), value);
        }
        #endregion
        #region AddressesStrings ##########################################################################
        /// <summary>
        /// The address list as stored in the property collection; a missing value reads as null. It
        /// is distinct from the addressesStrings field, which holds only strings still waiting to
        /// be resolved.
        /// </summary>
        private string[] AddressesStrings
        {
            get => this.GetProperty<string[]>(ResourceStrings.GetString(-2085464685), default(string[]));
            set => this.SetProperty<string[]>(ResourceStrings.GetString(-2085464685), value);
        }
        #endregion
        #endregion
        #region Actions ###################################################################################
        #region InitializeUI() ############################################################################
        /// <summary>
        /// Order matters: UpdateUI fills the profile list and the grid before UpdateProfile selects
        /// the saved profile, and UpdateAddressesUI then enables removal from the row count. On any
        /// failure the fields are reset and the control's contents are replaced by a label showing
        /// the exception message. RestoreState runs in both cases.
        /// </summary>
        public void InitializeUI()
        {
            this.controlBinder.SaveState();
            try
            {
                this.UpdateUI();
                this.UpdateProfile();
                this.UpdateAddressesUI();
            }
            catch (Exception ex)
            {
                this.ignoreErrors         = false;
                this.putAllAddressesInBCC = false;

                this.profileName = default(string);
                this.addresses   = default(IOutlookCheckEmail[]);

                this.Controls.Clear();
                this.Controls.Add(new Label() { Text = ex.Message, Dock = DockStyle.Fill });
            }
            this.controlBinder.RestoreState();
        }
        #endregion
        #region Initialize(bool showProfiles) #############################################################
        /// <summary>
        /// Only toggles the profile panel and decides whether UpdateUI fills the combo box. It does
        /// not refresh the UI, so it has to be called before InitializeUI to take effect.
        /// </summary>
        public void Initialize(bool showProfiles)
        {
            this.showProfiles          = showProfiles;
            this.profilesPanel.Visible = this.showProfiles;
        }
        #endregion
        #region GetPropertiesDescription(DataCollection properties) #######################################
        /// <summary>
        /// Returns null when initialization failed or the editor is invalid. When connected, it
        /// resolves the waiting strings and caches the result in the fields. When disconnected, it
        /// converts the stored strings with a null logon just for this text and leaves the fields
        /// untouched. The properties argument is not read.
        /// </summary>
        public string GetPropertiesDescription(DataCollection properties)
        {
            IOutlookCheckEmail[] addresses = null;

            if (this.InitializeFailed || this.Invalid)
            {
                return null;
            }

            addresses = this.addresses;
            if(addresses == null)
            {
                if ((this.addressesStrings != null) && (this.Logon.IsConnected))
                {
                    addresses = OutlookEmailsConverter.CreateEmailsFromStrings(
                        this.Logon, this.AddressesStrings, true);
                    this.addresses        = addresses;
                    this.addressesStrings = null;
                }
            }
            if ((addresses == null) && !this.Logon.IsConnected)
            {
                addresses = OutlookEmailsConverter.CreateEmailsFromStrings(
                    (IOutlookLogon) null, this.AddressesStrings, true);
            }
            if (addresses != null)
            {
                return OutlookDisplayHelper.FormatRecipients(this.Logon, addresses);
            }
            return null;
        }
        #endregion
        #region UpdateProfile() ###########################################################################
        /// <summary>
        /// Selects the saved profile only if the combo box lists it. When profiles are shown,
        /// UpdateUI appends a missing name, so the saved name can be selected.
        /// </summary>
        protected override void UpdateProfile()
        {
            base.UpdateProfile();
            if (this.profileName != null)
            {
                if (this.profilesComboBox.Items.Contains(this.profileName))
                {
                    this.profilesComboBox.SelectedItem = this.profileName;
                }
            }
        }
        #endregion
        #region UpdateAddressesUI() #######################################################################
        /// <summary>
        /// The remove button is enabled only while the grid has rows; for example, an empty grid
        /// disables it.
        /// </summary>
        private void UpdateAddressesUI()
        {
            Int32 intCount = this.addressesDataGridView.Rows.Count;

            this.removeToolStripButton.Enabled = (intCount > 0);
        }
        #endregion
        #region UpdateAddresses() #########################################################################
        /// <summary>
        /// Rebuilds addresses from the row Tags in display order, so after a removal the field
        /// matches the remaining rows. An empty grid yields an empty array rather than null, which
        /// Invalid still treats as invalid.
        /// </summary>
        private void UpdateAddresses()
        {
            List<IOutlookCheckEmail> list = new List<IOutlookCheckEmail>();

            foreach (DataGridViewRow dgvrRow in this.addressesDataGridView.Rows)
            {
                list.Add((IOutlookCheckEmail) dgvrRow.Tag);
            }
            this.addresses = list.ToArray();
        }
        #endregion
        #region UpdateUI() ################################################################################
        /// <summary>
        /// Any state other than a non-null, connected Logon disables the whole control and leaves
        /// the grid and checkboxes as they were.
        /// </summary>
        private void UpdateUI()
        {
            this.profileName = this.LoadProfile(this.profileName);

            if (this.Logon != null)
            {
                if (this.Logon.IsConnected)
                {
                    if (this.showProfiles)
                    {
                        this.profilesComboBox.Items.Clear();
                        List<String> names = this.Logon.Profiles;
                        if(names != null)
                        {
                            foreach(String profileName in names)
                            {
                                this.profilesComboBox.Items.Add(profileName);
                            }
                        }
                        // A saved profile that is missing from the Logon's list is appended, so it
                        // still shows and can be selected.
                        if (this.profileName != null)
                        {
                            if (!this.profilesComboBox.Items.Contains(this.profileName))
                            {
                                this.profilesComboBox.Items.Add(this.profileName);
                            }
                        }
                    }
                    this.addressesDataGridView.Enabled = true;

                    // The waiting strings are resolved now that a connection exists. The field is
                    // then cleared so they are not converted a second time.
                    if (this.addressesStrings != null)
                    {
                        this.addresses = OutlookEmailsConverter.CreateEmailsFromStrings(
                            this.Logon, this.addressesStrings, true);
                        this.addressesStrings = null;
                    }
                    this.RefreshAddressesDataGrideButtonOnClick();

                    // Setting Checked raises the CheckedChanged handlers, which write the same
                    // values back into the fields.
                    this.ignoreErrorsCheckBox.Checked = this.ignoreErrors;
                    this.putAllInBccCheckBox.Checked  = this.putAllAddressesInBCC;
                    this.Enabled                      = true;
                    return;
                }
            }
            this.Enabled = false;
        }
        #endregion
        #region RefreshAddressesDataGrideButtonOnClick() ##################################################
        /// <summary>
        /// Clears the grid and rebuilds it from addresses, one row per entry in array order. A null
        /// list leaves the grid empty.
        /// </summary>
        private void RefreshAddressesDataGrideButtonOnClick()
        {
            this.addressesDataGridView.Rows.Clear();
            if (this.addresses != null)
            {
                foreach (IOutlookCheckEmail email in this.addresses)
                {
                    this.AddAddress(email);
                }
            }
        }
        #endregion
        #region AddAddress(IOutlookCheckEmail email) ######################################################
        /// <summary>
        /// Each row keeps its email object in Tag, so UpdateAddresses can rebuild the list without
        /// reading the cells.
        /// </summary>
        private void AddAddress(IOutlookCheckEmail email)
        {
            DataGridViewRow dgvrRow = this.addressesDataGridView.Rows[this.addressesDataGridView.Rows.Add()];

            dgvrRow.Tag = email;

            // The icon starts as ImageResource02 and is replaced according to the address-book
            // type read from the entry id.
            Bitmap bmp           = Resources2.ImageResource02;
            ExchangeABInfoType t = OutlookLogon.GetABInfoType(email.EntryId);

            switch (t)
            {
                case ExchangeABInfoType.RemoteMailUser:
                    bmp = Resources2.ImageResource04;
                    break;
                case ExchangeABInfoType.Bulletin:
                    bmp = Resources2.ImageResource03;
                    break;
                case ExchangeABInfoType.Distlist:
                case ExchangeABInfoType.PrivateDistlist:
                    bmp = Resources2.ImageResource01;
                    break;
                case ExchangeABInfoType.Unknown:
                    // For an unknown type, the address is looked up only while connected. A group
                    // result gets the same icon as distribution lists, and any other outcome keeps
                    // the default icon.
                    if (this.Logon.IsConnected && this.Logon.AddressLoader.GetAddressFromCheck(email) is IOutlookAddress address && address.IsGroup)
                    {
                        bmp = Resources2.ImageResource01;
                    }
                    break;
                default:
                    break;
            }

            dgvrRow.Cells[this.typeColumn.Index].Value = bmp;
            dgvrRow.Cells[this.nameColumn.Index].Value = email.Name;
            dgvrRow.Cells[this.emailColumn.Index].Value = email.Email;
        }
        #endregion
        #endregion
        #region Handlers
        #region profilesComboBoxOnSelectedIndexChanged(Object sender, EventArgs e) ########################
        /// <summary>
        /// Changing the profile reinitializes the whole UI for the newly selected name and then
        /// rechecks validity.
        /// </summary>
        private void profilesComboBoxOnSelectedIndexChanged(Object sender, EventArgs e)
        {
            this.profileName = (String) this.profilesComboBox.SelectedItem;
            this.InitializeUI();
            this.UpdateInvalidStatus();
        }
        #endregion
        #region putAllInBccCheckBoxOnCheckedChanged(Object sender, EventArgs e) ###########################
        private void putAllInBccCheckBoxOnCheckedChanged(Object sender, EventArgs e)
        {
            this.putAllAddressesInBCC = this.putAllInBccCheckBox.Checked;
            return;
        }
        #endregion
        #region ignoreErrorsCheckBoxOnCheckedChanged(Object sender, EventArgs e) ##########################
        private void ignoreErrorsCheckBoxOnCheckedChanged(Object sender, EventArgs e)
        {
            this.ignoreErrors = this.ignoreErrorsCheckBox.Checked;
            return;
        }
        #endregion
        #region browseToolStripButtonOnClick(Object sender, EventArgs e) ##################################
        /// <summary>
        /// Opens the logon's address editor, seeded with the current list and owned by this
        /// control's window handle. A null result leaves the list and grid unchanged. Otherwise the
        /// grid, the remove button and the validity are all refreshed.
        /// </summary>
        private void browseToolStripButtonOnClick(Object sender, EventArgs e)
        {
            IOutlookCheckEmail[] emails = this.Logon.EditCheckEmails(
                this.addresses, null, this.DisplayName,
                this.DisplayName, null, this.Handle);

            if (emails != null)
            {
                this.addresses = emails;
                this.RefreshAddressesDataGrideButtonOnClick();
                this.UpdateAddressesUI();
                this.UpdateInvalidStatus();
            }
        }
        #endregion
        #region removeToolStripButtonOnClick(Object sender, EventArgs e) ##################################
        /// <summary>
        /// Walks the selected rows from the last index down because each Remove shrinks
        /// SelectedRows, and counting up would skip rows. The grid is trimmed first, and addresses
        /// is then rebuilt from the rows that remain.
        /// </summary>
        private void removeToolStripButtonOnClick(Object sender, EventArgs e)
        {
            for(Int32 intIdx = (addressesDataGridView.SelectedRows.Count - 1); intIdx >= 0; intIdx--)
            {
                DataGridViewRow dgvrRow = addressesDataGridView.SelectedRows[intIdx];

                addressesDataGridView.Rows.Remove(dgvrRow);
            }
            this.UpdateAddressesUI();
            this.UpdateAddresses();
            this.UpdateInvalidStatus();
        }
        #endregion
        #region ObjectNull(DataCollection o) ##############################################################
        /// <summary>
        /// Serves as the ConvertAll converter in the Properties setter.
        /// </summary>
        private static DataCollection ObjectNull(DataCollection o)
        {
            if (o == null)
            {
                return new DataCollection();
            }
            return o.Clone();
        }
        #endregion
        #endregion
        #region Data
        #region Designer ##################################################################################
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox profilesComboBox;
        private System.Windows.Forms.Label profileLabel;
        private System.Windows.Forms.CheckBox ignoreErrorsCheckBox;
        private System.Windows.Forms.CheckBox putAllInBccCheckBox;
        private System.Windows.Forms.DataGridView addressesDataGridView;
        private TordeLor.Controls.WinForms.TabbableToolStrip addressesToolStrip;
        private System.Windows.Forms.ToolStripLabel inputDescriptionLabel;
        private System.Windows.Forms.ToolStripButton removeToolStripButton;
        private System.Windows.Forms.DataGridViewImageColumn typeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn emailColumn;
        private System.Windows.Forms.ToolStripButton browseToolStripButton;
        private System.Windows.Forms.Panel profilesPanel;
        #endregion
        #region Preamble ##################################################################################
        private readonly ControlBinder controlBinder;
        #endregion
        #region Logic access
        #region showProfiles
        private bool showProfiles;
        #endregion
        #region inputDescription
        private String inputDescription;
        #endregion
        #region addresses
        /// <summary>
        /// Resolved addresses; null while none are resolved, in which case addressesStrings may
        /// hold them.
        /// </summary>
        private IOutlookCheckEmail[] addresses;
        #endregion
        #region addressesStrings
        /// <summary>
        /// Addresses loaded while disconnected and not yet resolved; set back to null once they are
        /// converted.
        /// </summary>
        private String[] addressesStrings;
        #endregion
        #region putAllAddressesInBCC
        private bool putAllAddressesInBCC;
        #endregion
        #endregion
        #endregion
    }
}
