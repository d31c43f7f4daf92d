/*
 * Provides a WinForms editor that lists the Outlook profiles from the connected Logon in a list
 * box and keeps the chosen profile name in a DataCollection array. Assigning Properties reads the
 * name into a field, and InitializeUI fills the list and selects that name. Selection changes
 * update the field, and reading Properties writes it back. On load, the list box gets a larger
 * font, which the control owns and disposes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Common.UI;
using TordeLor.Controls.WinForms;
using TordeLor.Component.Outlook;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
    public class SelectProfileCtrl : OutlookProfileCtrl, IComponentPropertiesControl
    {
        #region Constructor
        #region SelectProfileCtrl() #######################################################################
        /// <summary>
        /// Uses the Logon from OutlookExecutor.Logon. The binder is built after InitializeComponent
        /// so that it covers the list box.
        /// </summary>
        public SelectProfileCtrl()
        {
            this.InitializeComponent();
        
            this.controlBinder = new ControlBinder(this.Controls);
            this.Logon         = OutlookExecutor.Logon;
        }
        #endregion
        #endregion
        #region Dispose(bool disposing) ###################################################################
        /// <summary>
        /// The enlarged list font is disposed after the base class, and only on an explicit
        /// Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
            if (disposing && (this.accountsFont != null))
            {
                this.accountsFont.Dispose();
            }
        }
        #endregion
        #region Windows Form Designer generated code
        #region InitializeComponent() #####################################################################
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectProfileCtrl));
            this.ltbAccounts = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // ltbAccounts
            // 
            resources.ApplyResources(this.ltbAccounts, "ltbAccounts");
            this.ltbAccounts.FormattingEnabled = true;
            this.ltbAccounts.Name = "ltbAccounts";
            this.ltbAccounts.SelectedIndexChanged += new System.EventHandler(this.ltbAccountsOnSelectedIndexChanged);
            // 
            // SelectUserCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ltbAccounts);
            this.Name = "SelectUserCtrl";
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
        #region Properties
        #region DisplayName ###############################################################################
        public string DisplayName
        {
            get => Resources2.TextResource66;
        }
        #endregion
        #region Description ###############################################################################
        public string Description
        {
            get => Resources2.TextResource65;
        }
        #endregion
        #region InputDescription ##########################################################################
        /// <summary>
        /// This editor takes no input description: the getter returns null and any assigned value
        /// is discarded.
        /// </summary>
        public string InputDescription
        {
            get => null;
            set {}
        }
        #endregion
        #region Properties ################################################################################
        /// <summary>
        /// Reading writes the selected name back into the property collection before returning it.
        /// Assigning replaces null or empty input with one new collection, passes the entries
        /// through ObjectNull, and then loads the stored name.
        /// </summary>
        public DataCollection[] Properties
        {
            get
            {
                this.ProfileName = this.profileName;
                
                return(this.properties);
            }
            set
            {
                if ((value != null) && (value.Length > 0))
                {
                    this.properties = Array.ConvertAll<DataCollection, DataCollection>(value, ObjectNull);
                }
                else
                {
                    this.properties = new DataCollection[] { new DataCollection() };
                }
                this.profileName = this.ProfileName;
            }
        }
        #endregion
        #endregion
        #region Actions ###################################################################################
        #region GetPropertiesDescription(DataCollection properties) #######################################
        /// <summary>
        /// Describes only the profile name, with no items and DescriptionMode.Empty. Returns null
        /// when initialization failed or the selection is invalid. The properties argument is not
        /// read.
        /// </summary>
        public string GetPropertiesDescription(DataCollection properties)
        {
            if (!this.InitializeFailed && !this.Invalid)
            {
                return OutlookDisplayHelper.FormatCheckDescription(
                    this.profileName, (IOutlookCheckItem[]) null, DescriptionMode.Empty);
            }
            return null;
        }
        #endregion
        #region InitializeUI() ############################################################################
        /// <summary>
        /// UpdateUI has to fill the list before UpdateProfile can select the saved name. On failure
        /// the name is cleared and the controls are replaced by a label showing the exception
        /// message.
        /// </summary>
        public void InitializeUI()
        {
            this.controlBinder.SaveState();
            try
            {
                this.UpdateUI();
                this.UpdateProfile();
            }
            catch (Exception ex)
            {
                this.profileName = default(String); 

                this.Controls.Clear();
                this.Controls.Add(new Label() { Text = ex.Message, Dock = DockStyle.Fill });
            }
            this.controlBinder.RestoreState();
        }
        #endregion
        #region OnLoad(EventArgs e) #######################################################################
        /// <summary>
        /// Replaces the list font with one of the same family, one size unit larger; for example,
        /// 8.25 becomes 9.25. Any earlier font is disposed only after the new one has been
        /// assigned, so the list box never holds a disposed font.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Font previousFont = this.accountsFont;
            this.accountsFont = new Font(this.ltbAccounts.Font.FontFamily.Name, this.ltbAccounts.Font.Size + 1);
            this.ltbAccounts.Font = this.accountsFont;
            previousFont?.Dispose();
            return;
        }
        #endregion
        #region UpdateProfile() ###########################################################################
        /// <summary>
        /// Selects the saved name only when it appears in the list. A missing name is not appended
        /// here, so in that case nothing is selected.
        /// </summary>
        protected override void UpdateProfile()
        {
            base.UpdateProfile();
            if (this.profileName != null)
            {
                if (this.ltbAccounts.Items.Contains(this.profileName))
                {
                    this.ltbAccounts.SelectedItem = this.profileName;
                }
            }
        }
        #endregion
        #region UpdateUI() ################################################################################
        /// <summary>
        /// When disconnected, it hides the list and disables the control without clearing the
        /// items.
        /// </summary>
        private void UpdateUI()
        {
            this.profileName = this.LoadProfile(this.profileName);
            if (this.Logon.IsConnected)
            {
                this.ltbAccounts.Visible = true;
                this.ltbAccounts.Items.Clear();
                List<String> names = this.Logon.Profiles;
                if(names != null)
                {
                    foreach(String accountName in names)
                    {
                        this.ltbAccounts.Items.Add(accountName);
                    }
                }
                this.Enabled = true;
            }
            else
            {
                this.ltbAccounts.Visible = false;
                this.Enabled = false;
            }
        }
        #endregion
        #endregion
        #region Handlers
        #region ltbAccountsOnSelectedIndexChanged(Object sender, EventArgs e) ############################
        /// <summary>
        /// Each selection change updates the name and rechecks validity but does not reload the
        /// list.
        /// </summary>
        private void ltbAccountsOnSelectedIndexChanged(Object sender, EventArgs e)
        {
            this.profileName = (String) this.ltbAccounts.SelectedItem;
            this.UpdateInvalidStatus();
        }
        #endregion
        #region ObjectNull(DataCollection o) ##############################################################
        private static DataCollection ObjectNull(DataCollection o)
        {
            if (o == null)
            {
                return new DataCollection();
            }
            return(o.Clone());
        }
        #endregion
        #endregion
        #region Data
        #region Designer ##################################################################################
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListBox ltbAccounts;
        #endregion
        #region Preamble ##################################################################################
        private readonly ControlBinder controlBinder;
        /// <summary>
        /// Font created in OnLoad; it is disposed when replaced or when the control is disposed.
        /// </summary>
        private Font accountsFont;
        #endregion
        #endregion
    }
}
