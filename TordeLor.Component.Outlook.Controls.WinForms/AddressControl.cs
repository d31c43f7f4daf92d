/*
 * Shows a set of Outlook recipients in a read-only text box and stores them as a string in Native,
 * with toolbar buttons to edit, clear or replace them. UpdateValue parses Native into
 * resultEmails, and UpdateButtonFromEmails then renders the text and button visibility. Each
 * button handler changes resultEmails first, refreshes the display, and writes Native last.
 * SetProperty supplies accountKind, allowEmpty and checkEmailForm, which feed the rendering and
 * the edit dialog.
 */
using System;
using System.Collections.Generic;
using TordeLor.Controls.WinForms.Layout;
using TordeLor.Engine.Component.Outlook;
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
    /// <summary>
    /// Represents a <see cref="LayoutControl"/> for entering an e-mail address.
    /// </summary>
    public class AddressControl : LayoutControl
    {
        public AddressControl()
            : base(new TordeLor.Engine.StringObject())
        {
            InitializeComponent();
        }

        private bool allowEmpty;
        private string accountKind;
        private string checkEmailForm;
        /// <summary>
        /// Parsed recipients matching the current Native value; null means none, which
        /// UpdateButtonFromEmails shows as placeholder or empty text.
        /// </summary>
        private IOutlookCheckEmail[] resultEmails;
        #region Overrides

        public override string ErrorText
        {
            get
            {
                // An empty box is an error only when empty values are not allowed; otherwise the
                // base class decides the error text.
                if (IsEmpty && !AllowEmpty)
                    return Resources2.TextResource58;
                return base.ErrorText;
            }
        }


        protected override bool IsEmpty
        {
            // Whitespace-only text counts as empty, for example "  " trims to length 0.
            get { return buttonTextBox.Text.Trim().Length == 0; }
        }

        private IOutlookLogon OutlookLogon
        {
            get { return GetInternalProperty<IOutlookLogon>(typeof(IOutlookLogon)); }
        }

        public override bool SetProperty(string id, string value)
        {
            // Ids are lowercased first, so "AllowEmpty" and "allowempty" reach the same case;
            // unknown ids return false.
            switch (id.ToLower())
            {
                case "accountkind":
                    accountKind = value;
                    break;
                case "allowempty":
                    // When the value does not parse, TryParse sets allowEmpty to false.
                    bool.TryParse(value, out allowEmpty);
                    break;
                case "checkemailform":
                    // Localizes the form name using the control's Tag, which must be a string or
                    // null for this cast to succeed.
                    checkEmailForm = LayoutForm.GetLocalizedString(value, (string) Tag);
                    break;
                default:
                    return false;
            }

            return true;
        }

        public override void UpdateValue()
        {
            // Rebuilds the recipient list from Native before refreshing the text, so the display
            // follows the stored value.
            resultEmails = OutlookEmailsConverter.CreateEmailsFromString(OutlookLogon, (string)Native, true);
            UpdateButtonFromEmails();

            base.UpdateValue();
        }

        /// <summary>
        /// Updates the component's text and the state of the <c>buttonDelete</c> and <c>buttonDistributionList</c>.
        /// </summary>
        private void UpdateButtonFromEmails()
        {
            buttonDelete.Visible = AllowEmpty;
            buttonDistributionList.Visible = (allowEmpty);
            // Recipients are formatted only with a connected logon; otherwise an allow-empty field
            // of kind "recipients" (compared case-insensitively) shows a resource text, and any
            // other case clears the box.
            if (resultEmails != null && OutlookLogon != null && OutlookLogon.IsConnected)
            {
                buttonTextBox.Text = OutlookDisplayHelper.FormatRecipients(OutlookLogon, resultEmails);
            }
            else if(allowEmpty && string.Compare(accountKind, "recipients", true) == 0)
                buttonTextBox.Text = Resources2.TextResource41;
            else
                buttonTextBox.Text = string.Empty;
        }

        #endregion

        #region Event handling

        private void buttonFolder_Click(object sender, EventArgs e)
        {
            LayoutForm layoutForm = LayoutForm as LayoutForm;
            if (layoutForm != null && OutlookLogon != null)
            {
                // Opens the edit dialog with the current list and this control's handle; a null
                // result counts as cancel and leaves the list, text and Native unchanged.
                IOutlookCheckEmail[] result = OutlookLogon.EditCheckEmails(resultEmails, accountKind, checkEmailForm, checkEmailForm, null, Handle);
                if (result != null)
                {
                    resultEmails = result;
                    UpdateButtonFromEmails();
                    // Native is written last, serialized from the list the dialog returned.
                    Native = OutlookEmailsConverter.CreateStringFromEmails(OutlookLogon, resultEmails);
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the <c>buttonDelete</c> control.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // Clears the list and the stored value together, so the display and Native stay in
            // step.
            resultEmails = null;
            UpdateButtonFromEmails();
            Native = null;
        }


        private void buttonDistributionList_Click(object sender, EventArgs e)
        {
            // Replaces the list with one entry whose Address equals the string written to Native
            // below, keeping the list and Native consistent.
            resultEmails = new IOutlookCheckEmail[] { new OutlookCheckEmail() { Address = "VALUE_ME" } };
            UpdateButtonFromEmails();
            Native = "VALUE_ME";
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddressControl));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonTextBox = new System.Windows.Forms.TextBox();
            this.tabbableToolStrip1 = new TordeLor.Controls.WinForms.TabbableToolStrip();
            this.buttonDistributionList = new System.Windows.Forms.ToolStripButton();
            this.buttonDelete = new System.Windows.Forms.ToolStripButton();
            this.buttonFolder = new System.Windows.Forms.ToolStripButton();
            this.tableLayoutPanel1.SuspendLayout();
            this.tabbableToolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.buttonTextBox, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tabbableToolStrip1, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // buttonTextBox
            // 
            this.buttonTextBox.AcceptsReturn = true;
            resources.ApplyResources(this.buttonTextBox, "buttonTextBox");
            this.buttonTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.buttonTextBox.Name = "buttonTextBox";
            this.buttonTextBox.ReadOnly = true;
            // 
            // tabbableToolStrip1
            // 
            resources.ApplyResources(this.tabbableToolStrip1, "tabbableToolStrip1");
            this.tabbableToolStrip1.CanOverflow = false;
            this.tabbableToolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tabbableToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonDistributionList,
            this.buttonDelete,
            this.buttonFolder});
            this.tabbableToolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.tabbableToolStrip1.Name = "tabbableToolStrip1";
            // 
            // buttonDistributionList
            // 
            resources.ApplyResources(this.buttonDistributionList, "buttonDistributionList");
            this.buttonDistributionList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonDistributionList.Name = "buttonDistributionList";
            this.buttonDistributionList.Click += new System.EventHandler(this.buttonDistributionList_Click);
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonFolder
            // 
            resources.ApplyResources(this.buttonFolder, "buttonFolder");
            this.buttonFolder.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.buttonFolder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonFolder.Margin = new System.Windows.Forms.Padding(0);
            this.buttonFolder.Name = "buttonFolder";
            this.buttonFolder.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.buttonFolder.Click += new System.EventHandler(this.buttonFolder_Click);
            // 
            // AddressControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "AddressControl";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tabbableToolStrip1.ResumeLayout(false);
            this.tabbableToolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }



        private System.Windows.Forms.ToolStripButton buttonDelete;
        private System.Windows.Forms.ToolStripButton buttonDistributionList;
        /// <summary>
        /// Protected, unlike the other buttons, so derived controls can reach the edit button.
        /// </summary>
        protected System.Windows.Forms.ToolStripButton buttonFolder;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TextBox buttonTextBox;
        private TordeLor.Controls.WinForms.TabbableToolStrip tabbableToolStrip1;
        #endregion
    }
}
