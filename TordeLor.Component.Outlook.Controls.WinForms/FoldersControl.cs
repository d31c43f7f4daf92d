/*
 * Shows a read-only summary of the chosen Outlook folders and lets the user change them through a
 * dialog, keeping the choice as a string in the Native value. UpdateValue parses Native into
 * itemsValue and refreshes the text. The button handler works the other way, writing the dialog's
 * items back into Native. Both paths need a connected logon, read from the layout's internal
 * properties, before any text is shown.
 */
using System;
using System.Windows.Forms;
using TordeLor.Engine.Component.Outlook;
using TordeLor.Component.Outlook.Native;
using TordeLor.Component.Outlook.Properties;
using TordeLor.Controls.WinForms.Layout;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
	/// <summary>
	/// User control for editing folders.
	/// </summary>
	public class FoldersControl : LayoutControl
	{
		public FoldersControl()
			: base(new TordeLor.Engine.StringObject())
		{
			InitializeComponent();
		}

		/// <summary>
		/// Parsed form of the Native string, set by UpdateValue and by the dialog; UpdateText
		/// formats it, and the dialog receives it as its starting selection.
		/// </summary>
		private IOutlookCheckItem[] itemsValue;
		private System.ComponentModel.IContainer components;
		private TextBox textBoxFolders;
		private TordeLor.Controls.WinForms.TabbableToolStrip toolStripButtons;
		/// <summary>
		/// Button for choosing folders.
		/// </summary>
		protected ToolStripButton buttonFolders;
		private TableLayoutPanel panelControls;
		private bool bShowFolders;
		private bool bShowDistlist;

		#region Public properties

		/// <summary>
		/// Gets the error text.
		/// </summary>
		public override string ErrorText
		{
			get
			{
				// The text box is blank whenever UpdateText finds no items or no connected logon,
				// so that case gives this error instead of the base one.
				if (this.textBoxFolders.Text.Trim().Length == 0)
				{
					return Resources2.TextResource60;
				}
				else
				{
					return base.ErrorText;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether to show folders.
		/// </summary>
		protected bool ShowFolders
		{
			get
			{
				return this.bShowFolders;
			}
			set
			{
				this.bShowFolders = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to show distribution lists.
		/// </summary>
		protected bool ShowDistlist
		{
			get
			{
				return this.bShowDistlist;
			}
			set
			{
				this.bShowDistlist = value;
			}
		}

		/// <summary>
		/// Gets whether current control is empty.
		/// </summary>
		protected override bool IsEmpty
		{
			get
			{
				// Emptiness is judged on the stored string, not on the displayed text, so a value
				// that cannot be shown while disconnected still counts as filled.
				return String.IsNullOrEmpty((string)this.Native);
			}
		}

		#endregion

		#region Private functions

		private IOutlookLogon GetLogon()
		{
			// Looked up under the IOutlookLogon type key, the same key
			// OutlookProfileCtrl.UpdateLayoutProperties stores its logon under; the result may be
			// null, which UpdateText checks.
			return this.GetInternalProperty<IOutlookLogon>(typeof(IOutlookLogon));
		}

		#endregion

		#region Internal functions

		/// <summary>
		/// Updates the value of text box according to Native property.
		/// </summary>
		public override void UpdateValue()
		{
			// Items are rebuilt before the text is refreshed because UpdateText formats from
			// itemsValue, not from Native.
			itemsValue = OutlookItemsConverter.CreateItemsFromString(GetLogon(), (string)this.Native, true);
			this.UpdateText();
			base.UpdateValue();
		}

		/// <summary>
		/// Updates folder control.
		/// </summary>
		private void UpdateText()
		{
			if (itemsValue != null && this.GetLogon() != null && this.GetLogon().IsConnected)
			{
				// Folders is added only when ShowFolders is false, so with ShowFolders true the
				// mode is just FullPath | CheckedOnly.
				DescriptionMode mode = DescriptionMode.FullPath | DescriptionMode.CheckedOnly |
					(this.ShowFolders ? DescriptionMode.None : DescriptionMode.Folders);
				textBoxFolders.Text = OutlookDisplayHelper.FormatCheckDescription(null, this.itemsValue, mode);
			}
			else
			{
				textBoxFolders.Text = String.Empty;
			}
		}

		#endregion

		#region Private event handlers

		private void buttonFolders_Click(object sender, EventArgs e)
		{
			LayoutForm layoutForm = this.LayoutForm as LayoutForm;
			// The dialog opens only when the control sits on a LayoutForm; otherwise the click
			// does nothing.
			if (layoutForm != null)
			{
				using (ConfigForm form = new ConfigForm())
				{
					form.Initialize(this.GetLogon(), itemsValue, this.ShowFolders, this.ShowDistlist);
					if (form.ShowDialog(this) == DialogResult.OK)
					{
						// On Cancel nothing changes; on OK the items are replaced, the text is
						// refreshed, and only then is Native written back as the serialized
						// string.
						itemsValue = form.GetItems();
						this.UpdateText();
						this.Native = OutlookItemsConverter.CreateStringFromItems(GetLogon(), itemsValue);
					}
				}
			}
		}

		#endregion

		#region CLR functions

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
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
			this.textBoxFolders = new System.Windows.Forms.TextBox();
			this.toolStripButtons = new TordeLor.Controls.WinForms.TabbableToolStrip();
			this.buttonFolders = new System.Windows.Forms.ToolStripButton();
			this.panelControls = new System.Windows.Forms.TableLayoutPanel();
			this.toolStripButtons.SuspendLayout();
			this.panelControls.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxFolders
			// 
			this.textBoxFolders.Dock = System.Windows.Forms.DockStyle.Top;
			this.textBoxFolders.Location = new System.Drawing.Point(0, 0);
			this.textBoxFolders.Margin = new System.Windows.Forms.Padding(0);
			this.textBoxFolders.Name = "textBoxFolders";
			this.textBoxFolders.ReadOnly = true;
			this.textBoxFolders.Size = new System.Drawing.Size(234, 20);
			this.textBoxFolders.TabIndex = 5;
			// 
			// toolStripButtons
			// 
			this.toolStripButtons.CanOverflow = false;
			this.toolStripButtons.Dock = System.Windows.Forms.DockStyle.Right;
			this.toolStripButtons.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripButtons.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.buttonFolders});
			this.toolStripButtons.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
			this.toolStripButtons.Location = new System.Drawing.Point(234, 0);
			this.toolStripButtons.Name = "toolStripButtons";
			this.toolStripButtons.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
			this.toolStripButtons.Size = new System.Drawing.Size(25, 20);
			this.toolStripButtons.TabIndex = 6;
			// 
			// buttonFolders
			// 
			this.buttonFolders.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.buttonFolders.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonFolders.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.buttonFolders.Margin = new System.Windows.Forms.Padding(0);
			this.buttonFolders.Name = "buttonFolders";
			this.buttonFolders.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this.buttonFolders.Size = new System.Drawing.Size(23, 7);
			this.buttonFolders.ToolTipText = "Select folders";
			this.buttonFolders.Click += new System.EventHandler(this.buttonFolders_Click);
			// 
			// panelControls
			// 
			this.panelControls.AutoSize = true;
			this.panelControls.ColumnCount = 2;
			this.panelControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.panelControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.panelControls.Controls.Add(this.textBoxFolders, 0, 0);
			this.panelControls.Controls.Add(this.toolStripButtons, 1, 0);
			this.panelControls.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelControls.Location = new System.Drawing.Point(2, 2);
			this.panelControls.Name = "panelControls";
			this.panelControls.RowCount = 1;
			this.panelControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.panelControls.Size = new System.Drawing.Size(259, 20);
			this.panelControls.TabIndex = 2;
			// 
			// FoldersControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelControls);
			this.Name = "FoldersControl";
			this.Size = new System.Drawing.Size(263, 27);
			this.toolStripButtons.ResumeLayout(false);
			this.toolStripButtons.PerformLayout();
			this.panelControls.ResumeLayout(false);
			this.panelControls.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

	}
}
