/*
 * A layout control whose native value is a string that encodes one Outlook folder or item, shown
 * as a read-only path beside a browse button. UpdateValue decodes that string. If it yields no
 * item, UpdateValue resolves a configured default special folder, once only. It also parses the
 * configured allowed item types. The button opens an item type dialog seeded with the account, the
 * allowed types and the current item. A confirmed pick is kept in the item field and, re-encoded,
 * in Native. Values passed to SetProperty take effect at the next UpdateValue.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Controls.WinForms;
using TordeLor.Controls.WinForms.Layout;
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
	/// <summary>
	/// Allows to pick a folder.
	/// </summary>
	public class FolderControl : LayoutControl
	{
		public FolderControl()
			: base(new TordeLor.Engine.StringObject())
		{
			InitializeComponent();
		}

		private System.ComponentModel.IContainer components;
		private TableLayoutPanel tableLayoutPanel;
		private TextBox textBoxFolder;
		private TabbableToolStrip toolStrip;
		protected ToolStripButton buttonFolder;
		private IOutlookCheckItem item;
		private OutlookItemType[] allowedItemTypes;
		private string defaultFolder;
		private string defaultAllowedItemTypes;
		private string accountId;
		private bool showFolders;
		private bool showDistlist;

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Forms initialization

		private void InitializeComponent()
		{
			this.tableLayoutPanel = new TableLayoutPanel();
			this.textBoxFolder = new TextBox();
			this.toolStrip = new TabbableToolStrip();
			this.buttonFolder = new ToolStripButton();
			this.tableLayoutPanel.SuspendLayout();
			this.toolStrip.SuspendLayout();
			
			this.SuspendLayout();
			//
			// tableLayoutPanel
			//
			this.tableLayoutPanel.AutoSize = true;
			this.tableLayoutPanel.ColumnCount = 2;
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel.Controls.Add(this.textBoxFolder, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.toolStrip, 1, 0);
			this.tableLayoutPanel.Dock = DockStyle.Top;
			this.tableLayoutPanel.Location = new Point(2, 2);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 1;
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel.Size = new Size(215, 20);
			this.tableLayoutPanel.TabIndex = 1;
			//
			// textBoxFolder
			//
			this.textBoxFolder.Dock = DockStyle.Top;
			this.textBoxFolder.Location = new Point(0, 0);
			this.textBoxFolder.Margin = new Padding(0);
			this.textBoxFolder.Name = "textBoxFolder";
			this.textBoxFolder.ReadOnly = true;
			this.textBoxFolder.Size = new Size(190, 20);
			this.textBoxFolder.TabIndex = 5;
			//
			// toolStrip
			//
			this.toolStrip.CanOverflow = false;
			this.toolStrip.Dock = DockStyle.Right;
			this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new ToolStripItem[] {this.buttonFolder});
			this.toolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
			this.toolStrip.Location = new Point(190, 0);
			this.toolStrip.Name = "toolStrip";
			this.toolStrip.Padding = new Padding(2, 0, 0, 0);
			this.toolStrip.Size = new Size(25, 20);
			this.toolStrip.TabIndex = 6;
			//
			// buttonFolder
			//
			this.buttonFolder.Alignment = ToolStripItemAlignment.Right;
			this.buttonFolder.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.buttonFolder.ImageTransparentColor = Color.Magenta;
			this.buttonFolder.Margin = new Padding(0);
			this.buttonFolder.Name = "buttonFolder";
			this.buttonFolder.Padding = new Padding(0, 3, 0, 0);
			this.buttonFolder.Size = new Size(23, 7);
			this.buttonFolder.ToolTipText = "Select Folder";
			this.buttonFolder.Click += new EventHandler(this.OnFolderClicked);
			//
			// FolderControl
			//
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel);
			this.Name = "FolderControl";
			this.Size = new Size(219, 27);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
	
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		/// <inheritdoc/>
		public override string ErrorText
		{
			get {
				// Checks the displayed path text, not Native.
				if (textBoxFolder.Text.Trim().Length == 0) {
					return Resources2.TextResource60;
				}
				return base.ErrorText;
			}
		}

		/// <inheritdoc/>
		protected override bool IsEmpty {
			get {
				return string.IsNullOrEmpty((string)Native);
			}
		}

		protected bool ShowFolders {
			get { return showFolders; }
			set {
				showFolders = value;
			}
		}

		protected bool ShowDistlist {
			get { return showDistlist; }
			set {
				showDistlist = value;
			}
		}

		private IOutlookLogon Logon {
			get {
				return GetInternalProperty<IOutlookLogon>(typeof(IOutlookLogon));
			}
		}

		/// <inheritdoc/>
		public override void UpdateValue()
		{
			IOutlookCheckItem item = null;
			if (!string.IsNullOrEmpty((string)Native)) {
				item = TordeLor.Engine.Component.Outlook.OutlookItemsConverter.CreateItemFromString(Logon, (string)Native, true);
			}
			// The default folder is tried only when Native produced no item. It is then cleared
			// whether or not it resolved, so it applies at most once.
			if (defaultFolder != null && item == null) {
				OutlookFolderType defaultType;
				if (Common.Utilities.ParseEnum(defaultFolder, out defaultType)) {
					// Any failure while reaching the default storage or folder is swallowed, which
					// leaves item null.
					try {
						IOutlookFolderLoader loader = Logon.FolderLoader;
						IOutlookStorageInfo storage = loader.DefaultStorage;
						if (storage != null) {
							IOutlookFolderInfo folder = loader.GetSpecialFolder(storage, defaultType);
							if (folder != null) {
								item = loader.CreateCheckItemFromFolder(folder);
								// The resolved default is encoded back into Native, so the value
								// holds the folder and not just the display text.
								Native = TordeLor.Engine.Component.Outlook.OutlookItemsConverter.CreateStringFromItem(Logon, item);
							}
						}
					}
					catch {
	
					}
				}
				defaultFolder = null;
			}
			if (!string.IsNullOrEmpty(defaultAllowedItemTypes)) {
				List<OutlookItemType> types = new List<OutlookItemType>();
				// Names may be separated by ';' or ',' and empty pieces are dropped. For example,
				// "Message;;contact" gives Message and Contact, because parsing ignores case.
				string[] alloweds = defaultAllowedItemTypes.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string allowed in alloweds) {
					try {
						// A name that does not parse is skipped on its own, and the rest still
						// apply.
						OutlookItemType type = (OutlookItemType)Enum.Parse(typeof(OutlookItemType), allowed, true);
						types.Add(type);
					}
					catch (Exception) {
	
					}
				}
				// If no name parsed, the previously set allowed types, possibly null, are kept.
				if (types.Count > 0) {
					allowedItemTypes = types.ToArray();
				}
			}
			// Runs even when item is null, so the stored item is reset as well.
			UpdateFolderItem(item);
			base.UpdateValue();
		}

		/// <inheritdoc/>
		public override bool SetProperty(string id, string value)
		{
			switch (id.ToLower()) {
				case "controlaccountid":
					accountId = value;
					return true;
				case "controldefaultfolder":
					defaultFolder = value;
					return true;
				case "controldefaultitemtypes":
					defaultAllowedItemTypes = value;
					return true;
			}
			return false;
		}

		private void UpdateFolderItem(IOutlookCheckItem item)
		{
			textBoxFolder.Text = OutlookDisplayHelper.GetCheckPath(item, Logon);
			this.item = item;
		}

		private void OnFolderClicked(object sender, EventArgs e)
		{
			LayoutForm form = LayoutForm as LayoutForm;
			if (form != null) {
				// A fresh dialog is made and disposed on each click. SetAllowedTypes is skipped
				// when no types were parsed, which leaves the dialog's own setting.
				using (ItemTypeForm dlg = new ItemTypeForm()) {
				dlg.SetAccountId(this.accountId);
				if (allowedItemTypes != null) {
					dlg.SetAllowedTypes(allowedItemTypes);
				}
				dlg.SetInternalProperty(Logon, this.item, ShowFolders, ShowDistlist);
				if (dlg.ShowDialog(this) == DialogResult.OK) {
					UpdateFolderItem(dlg.GetFolderItem());
					// Encodes this.item, which UpdateFolderItem has just set to the picked item.
					Native = TordeLor.Engine.Component.Outlook.OutlookItemsConverter.CreateStringFromItem(Logon, this.item);
				}
				}
			}
		}
	}
}
