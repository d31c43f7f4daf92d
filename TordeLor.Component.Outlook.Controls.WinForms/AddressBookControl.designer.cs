namespace TordeLor.Component.Outlook.Controls.WinForms
{
	using System.Windows.Forms;
	using TordeLor.Controls.WinForms;
	using TordeLor.Component.Outlook.Properties;

	partial class AddressBookControl
	{
		#region Внутренние компоненты

		#region InitializeComponent

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddressBookControl));
            this.textAddressBook = new System.Windows.Forms.TextBox();
            this.toolStripButtons = new TordeLor.Controls.WinForms.TabbableToolStrip();
            this.buttonFolder = new System.Windows.Forms.ToolStripButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolStripButtons.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
			// 
			// textAddressBook
			// 
            resources.ApplyResources(this.textAddressBook, "textAddressBook");
            this.textAddressBook.Name = "textAddressBook";
            this.textAddressBook.ReadOnly = true;
			// 
			// toolStripButtons
			// 
            this.toolStripButtons.CanOverflow = false;
            resources.ApplyResources(this.toolStripButtons, "toolStripButtons");
            this.toolStripButtons.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripButtons.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonFolder});
            this.toolStripButtons.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStripButtons.Name = "toolStripButtons";
			// 
			// buttonFolder
			// 
            this.buttonFolder.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.buttonFolder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.buttonFolder, "buttonFolder");
            this.buttonFolder.Margin = new System.Windows.Forms.Padding(0);
            this.buttonFolder.Name = "buttonFolder";
            this.buttonFolder.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.buttonFolder.Click += new System.EventHandler(this.OnButtonFoldersClick);
			// 
			// panel1
			// 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.textAddressBook);
            this.panel1.Controls.Add(this.toolStripButtons);
            this.panel1.Name = "panel1";
			// 
			// AddressBookControl
			// 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "AddressBookControl";
            this.toolStripButtons.ResumeLayout(false);
            this.toolStripButtons.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		#region Внутренние поля экземпляра

		private System.ComponentModel.IContainer components = null;

        private TextBox textAddressBook;
		private TabbableToolStrip toolStripButtons;
		protected ToolStripButton buttonFolder;
        private Panel panel1;

		#endregion

		#endregion
	}
}
