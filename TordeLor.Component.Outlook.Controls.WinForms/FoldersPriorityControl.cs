/*
 * Edits a string value that encodes a set of Outlook folder items, shown as a read-only
 * description next to a button that opens a selection dialog. GetItems parses the stored string
 * into items tracked by a ComCleaner, and SetItems turns those items into the displayed text.
 * SetItems enables the button only while the manager is connected. UpdateValue and the button's
 * click handler both follow this path, and the using blocks dispose the cleaner when they finish.
 * The click handler writes a new string back only after the user confirms with OK.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using TordeLor.Common;
using TordeLor.Controls.WinForms;
using TordeLor.Controls.WinForms.Layout;
using System.ComponentModel;
using TordeLor.Engine.Component.Outlook;
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Component.Outlook.Controls.WinForms {
	public class FoldersPriorityControl : LayoutControl {
		string _description;
		IContainer components;
        protected ToolStripButton buttonFolders;
        private TextBox textBoxDisplay;
        private TabbableToolStrip toolStrip;
        private Panel panelActiveFolders;

		public FoldersPriorityControl()
			: base(new TordeLor.Engine.StringObject())
		{
			InitializeComponent();
		}

		public override string ErrorText {
			get {
				// The check reads the displayed text, not the stored string, so a disconnected
				// manager, which leaves the text blank, also yields this error when empty is not
				// allowed.
				if(!AllowEmpty
				   && textBoxDisplay.Text.Trim().Length == 0)
					return Resources2.TextResource60;
				return base.ErrorText;
			}
		}

		protected override bool IsEmpty {
			get {
				return String.IsNullOrEmpty((String)base.Native);
			}
		}

		public override void UpdateValue() {
			using(ComCleaner cleaner = new ComCleaner()) {
                IList<IRJCheckItem> items = GetItems(cleaner);
				SetItems(items);
				base.UpdateValue();
			}
		}

		public override bool SetProperty(string id, string value) {
			// The key is matched without regard to case, and any other key is rejected by
			// returning false.
			if(id.ToLower() == "description") {
				this._description = value;
				return true;
			} else {
				return false;
			}
		}

        private void SetItems(IList<IRJCheckItem> items) {
            String result = String.Empty;
            bool enabled = false;
            // While disconnected, the text stays empty and the button stays disabled.
            if(StaticLoaders.Manager.IsConnected) {
                if(items != null)
                    result = ComplexControlHelpers.GetFolderDescription(null, items, DescriptionMode.Empty | DescriptionMode.Single);
                enabled = true;
            }
            buttonFolders.Enabled = enabled;
            textBoxDisplay.Text = result;
        }

		private void BrowseFolders(object sender, EventArgs e) {
			using(ComCleaner cleaner = new ComCleaner()) {
				SelectFoldersPriorityForm dialog =
					new SelectFoldersPriorityForm(cleaner);
				dialog.Description = this._description;
                //get checked items from string
                dialog.CheckedItems = GetItems(cleaner);
				if(dialog.ShowDialog(this) == DialogResult.OK) {
                    var newItems = cleaner.Items<IRJCheckItem>(dialog.CheckedItems);
                    //display (before the value, whose change checks the text shown)
                    SetItems(newItems);
                    //convert native string to item string
                    base.Native = OutlookItemsConverter.CreateStringFromItems(newItems);
				}
			}
		}

        private IList<IRJCheckItem> GetItems(ComCleaner cleaner) {
            IList<IRJCheckItem> items = null;
            if(StaticLoaders.Manager.IsConnected) {
                items = cleaner.Items<IRJCheckItem>(OutlookItemsConverter
                    .CreateItemsFromString((String)base.Native, true));
                // When Cleanup returns false, the stored string is rebuilt from the items so that
                // it matches them.
                if(!ComplexControlHelpers.Cleanup(cleaner, items)) {
                    base.Native = OutlookItemsConverter.CreateStringFromItems(items);
                }
            }
            return items;
        }

		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FoldersPriorityControl));
            this.buttonFolders = new System.Windows.Forms.ToolStripButton();
            this.textBoxDisplay = new System.Windows.Forms.TextBox();
            this.toolStrip = new TordeLor.Controls.WinForms.TabbableToolStrip();
            this.panelActiveFolders = new System.Windows.Forms.Panel();
            this.toolStrip.SuspendLayout();
            this.panelActiveFolders.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonFolders
            // 
            this.buttonFolders.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.buttonFolders.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.buttonFolders, "buttonFolders");
            this.buttonFolders.Margin = new System.Windows.Forms.Padding(0);
            this.buttonFolders.Name = "buttonFolders";
            this.buttonFolders.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.buttonFolders.Click += new System.EventHandler(this.BrowseFolders);
            // 
            // textBoxEvents
            // 
            resources.ApplyResources(this.textBoxDisplay, "textBoxEvents");
            this.textBoxDisplay.Name = "textBoxEvents";
            this.textBoxDisplay.ReadOnly = true;
            // 
            // toolStrip
            // 
            this.toolStrip.CanOverflow = false;
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonFolders});
            this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStrip.Name = "toolStrip";
            // 
            // panelActiveFolders
            // 
            resources.ApplyResources(this.panelActiveFolders, "panelActiveFolders");
            this.panelActiveFolders.Controls.Add(this.textBoxDisplay);
            this.panelActiveFolders.Controls.Add(this.toolStrip);
            this.panelActiveFolders.Name = "panelActiveFolders";
            // 
            // FoldersPriorityControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelActiveFolders);
            this.Name = "FoldersPriorityControl";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.panelActiveFolders.ResumeLayout(false);
            this.panelActiveFolders.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
	}
}
