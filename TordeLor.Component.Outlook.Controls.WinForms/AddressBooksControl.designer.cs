namespace TordeLor.Component.Outlook.Controls.WinForms
{
	using System.Windows.Forms;

	using TordeLor.Controls.WinForms;
	using TordeLor.Component.Outlook.Properties;

	partial class AddressBooksControl
	{
		#region Внутренние компоненты

		#region InitializeComponent

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddressBooksControl));
            this.textFolders = new System.Windows.Forms.TextBox();
            this.toolStripButtons = new TordeLor.Controls.WinForms.TabbableToolStrip();
            this.buttonFolders = new System.Windows.Forms.ToolStripButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolStripButtons.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
			// 
			// textFolders
			// 
            resources.ApplyResources(this.textFolders, "textFolders");
            this.textFolders.Name = "textFolders";
            this.textFolders.ReadOnly = true;
			// 
			// toolStripButtons
			// 
            this.toolStripButtons.CanOverflow = false;
            resources.ApplyResources(this.toolStripButtons, "toolStripButtons");
            this.toolStripButtons.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripButtons.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonFolders});
            this.toolStripButtons.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStripButtons.Name = "toolStripButtons";
			// 
			// buttonFolders
			// 
            this.buttonFolders.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.buttonFolders.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.buttonFolders, "buttonFolders");
            this.buttonFolders.Margin = new System.Windows.Forms.Padding(0);
            this.buttonFolders.Name = "buttonFolders";
            this.buttonFolders.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.buttonFolders.Click += new System.EventHandler(this.OnButtonFoldersClick);
			// 
			// panel1
			// 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.textFolders);
            this.panel1.Controls.Add(this.toolStripButtons);
            this.panel1.Name = "panel1";
			// 
			// AddressBooksControl
			// 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "AddressBooksControl";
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

        private TextBox textFolders;
		private Panel panel1;
		private TabbableToolStrip toolStripButtons;
		protected ToolStripButton buttonFolders;

		#endregion

		#endregion
	}
}
