/*
 * A layout control that keeps a categories string as its native value, in step with a text box and
 * a picker dialog opened from a toolbar button. Typing writes straight to Native, UpdateValue
 * copies Native back into the box, and a confirmed dialog writes its checked categories to both.
 * The dialog is built on the first click, reused after that and disposed with the control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using TordeLor.Controls.WinForms;
using TordeLor.Controls.WinForms.Layout;
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
	/// <summary>
	/// Allows to pick categories.
	/// </summary>
	public class CategoriesControl : LayoutControl
	{
		public CategoriesControl()
			: base(new TordeLor.Engine.StringObject())
		{
			InitializeComponent();
		}

		private IContainer components;
		private TableLayoutPanel tableLayoutPanel;
		private TextBox textBoxCategories;
		private TabbableToolStrip toolStrip;
		protected ToolStripButton buttonCategories;
		private CategoryPickerForm dialog;
		private string accountId;

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
				if (dialog != null) {
					dialog.Dispose();
					dialog = null;
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Forms initialization

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CategoriesControl));
			this.tableLayoutPanel = new TableLayoutPanel();
			this.textBoxCategories = new TextBox();
			this.toolStrip = new TabbableToolStrip();
			this.buttonCategories = new ToolStripButton();
			this.tableLayoutPanel.SuspendLayout();
			this.toolStrip.SuspendLayout();
			
			this.SuspendLayout();
			//
			// tableLayoutPanel
			//
			resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
			this.tableLayoutPanel.Controls.Add(this.textBoxCategories, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.toolStrip, 1, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			//
			// textBoxCategories
			//
			this.textBoxCategories.AcceptsReturn = true;
			this.textBoxCategories.AutoCompleteMode = AutoCompleteMode.Suggest;
			resources.ApplyResources(this.textBoxCategories, "textBoxCategories");
			this.textBoxCategories.Name = "textBoxCategories";
			this.textBoxCategories.TextChanged += new EventHandler(this.OnTextChanged);
			//
			// toolStrip
			//
			this.toolStrip.CanOverflow = false;
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {this.buttonCategories});
			this.toolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
			this.toolStrip.Name = "toolStrip";
			//
			// buttonCategories
			//
			this.buttonCategories.Alignment = ToolStripItemAlignment.Right;
			this.buttonCategories.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.buttonCategories, "buttonCategories");
			this.buttonCategories.Margin = new Padding(0);
			this.buttonCategories.Name = "buttonCategories";
			this.buttonCategories.Padding = new Padding(0, 3, 0, 0);
			this.buttonCategories.Click += new System.EventHandler(this.OnCategoriesClicked);
			//
			// CategoriesControl
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(tableLayoutPanel);
			this.Name = "CategoriesControl";
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
	
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		/// <inheritdoc/>
		protected override bool IsEmpty {
			// Null and whitespace-only values both count as empty, because the value is trimmed
			// before the check.
			get {
				string value = (string)Native;
				if (value != null) {
					value = value.Trim();
				}
				return string.IsNullOrEmpty(value);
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
			// If the text changes, TextChanged fires and OnTextChanged writes it back to Native.
			textBoxCategories.Text = (string)Native;
			base.UpdateValue();
		}

		/// <inheritdoc/>
		public override bool SetProperty(string id, string value)
		{
			switch (id.ToLower()) {
				case "controlaccountid":
					this.accountId = value;
					return true;
			}
			return false;
		}

		private void OnCategoriesClicked(object sender, EventArgs e)
		{
			LayoutForm form = LayoutForm as LayoutForm;
			if (form != null) {
				// The account label is set only when the dialog is created, so a later account id
				// does not reach a dialog that already exists.
				if (dialog == null) {
					dialog = new CategoryPickerForm();
					if (!string.IsNullOrEmpty(accountId)) {
						dialog.SetLabelText(accountId);
					}
				}
				// The dialog is reloaded on each open so its checks match the current value.
				dialog.LoadCategories(Logon, (string)Native);
				if (dialog.ShowDialog(this) == DialogResult.OK) {
					string categories = dialog.GetCheckedCategories();
					textBoxCategories.Text = categories;
					Native = categories;
				}
			}
		}

		private void OnTextChanged(object sender, EventArgs e)
		{
			Native = textBoxCategories.Text;
		}
	}
}
