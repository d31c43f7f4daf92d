/*
 * Shows a drop-down list of two fixed entries followed by the accounts of the current Outlook
 * profile, and keeps the control's Native string value in step with the selection. UpdateValue
 * rebuilds the list and selects the entry matching Native. Each selection change runs
 * UpdateValueFromCombobox, which writes the chosen entry back to Native. Native thus holds one of
 * two OutlookAccountsConverter markers or an account's text.
 */
using System;
using System.Collections.Generic;
using TordeLor.Controls.WinForms.Layout;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
    /// <summary>
    /// Represents a control that display accounts used to send the e-mail messages.
    /// </summary>
    public partial class AccountsControl : LayoutControl
    {
        public AccountsControl()
            : base(new TordeLor.Engine.StringObject())
        {
            InitializeComponent();
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox comboBoxItems;

        #region Events

        /// <summary>
        /// Handles the SelectedIndexChanged event of the comboBoxItems control.
        /// </summary>
        private void comboBoxItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateValueFromCombobox();
        }

        #endregion

        #region Overrides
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
            this.comboBoxItems = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            this.comboBoxItems.Dock = System.Windows.Forms.DockStyle.Top;
            this.comboBoxItems.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxItems.FormattingEnabled = true;
            this.comboBoxItems.Location = new System.Drawing.Point(2, 2);
            this.comboBoxItems.Name = "comboBoxItems";
            this.comboBoxItems.Size = new System.Drawing.Size(199, 21);
            this.comboBoxItems.TabIndex = 0;
            this.comboBoxItems.SelectedIndexChanged += new System.EventHandler(this.comboBoxItems_SelectedIndexChanged);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxItems);
            this.Name = "AccountsControl";
            this.Size = new System.Drawing.Size(203, 25);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// A null or empty Native counts as empty; the cast assumes Native holds a string.
        /// </summary>
        protected override bool IsEmpty
        {
            get { return string.IsNullOrEmpty((string)Native); }
        }

        private IOutlookLogon OutlookLogon
        {
            get
            {
                return GetInternalProperty<IOutlookLogon>(typeof(IOutlookLogon));
            }
        }
        #endregion
        /// <summary>
        /// Fills the list of accounts and selects the item matching the current value.
        /// </summary>
        public override void UpdateValue()
        {
            // Positions 0 and 1 are the fixed entries that UpdateValueFromCombobox maps to
            // DefaultAccount and MessageAccount, so accounts start at position 2.
            comboBoxItems.Items.Clear();
            comboBoxItems.Items.Add(Resources2.TextResource55);
            comboBoxItems.Items.Add(Resources2.TextResource33);

            int index = 0;
            List<IOutlookAccountInfo> accountCollection = OutlookLogon.FolderLoader.CurrentProfile.Accounts;
            for (int i = 0; i < accountCollection.Count; i++)
            {
                IOutlookAccountInfo accountInfo = accountCollection[i];
                comboBoxItems.Items.Add(accountInfo);
                // Case-insensitive match on the account's text; if several accounts match, the
                // last one wins.
                if (Native != null && string.Compare((string)Native, accountInfo.ToString(), true) == 0)
                {
                    // Shifts past the two fixed entries, e.g. the third account (i = 2) lands at
                    // position 4.
                    index = i + 2;
                }
            }
            // The message-account entry is picked only when no account matched.
            if (index == 0 && Native != null && (string)Native == OutlookAccountsConverter.MessageAccount)
                index = 1;

            comboBoxItems.SelectedIndex = index;

            // With no value yet, the default entry at position 0 is written back so Native is set.
            if(Native == null)
                UpdateValueFromCombobox();

        }

        private void UpdateValueFromCombobox()
        {
            switch (comboBoxItems.SelectedIndex)
            {
                case 0:
                    Native = OutlookAccountsConverter.DefaultAccount;
                    break;
                case 1:
                    Native = OutlookAccountsConverter.MessageAccount;
                    break;
                default:
                    // Stores the same text UpdateValue compares against, so the next rebuild
                    // reselects this account.
                    Native = comboBoxItems.SelectedItem.ToString();
                    break;
            }
        }
    }
}
