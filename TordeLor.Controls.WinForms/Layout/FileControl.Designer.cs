using System.ComponentModel;
using System.Windows.Forms;

namespace TordeLor.Controls.WinForms.Layout
{
	public partial class FileControl
	{
		private IContainer components;

		private TableLayoutPanel tableLayoutPanel;

		private TextBox textBox;

		private TabbableToolStrip toolStrip;

		protected ToolStripButton buttonFile;

		private void InitializeComponent()
		{
			tableLayoutPanel = new TableLayoutPanel();
			textBox = new TextBox();
			toolStrip = new TabbableToolStrip();
			buttonFile = new ToolStripButton();
			tableLayoutPanel.SuspendLayout();
			toolStrip.SuspendLayout();
			SuspendLayout();
			tableLayoutPanel.AutoSize = true;
			tableLayoutPanel.ColumnCount = 2;
			tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanel.Controls.Add(textBox, 0, 0);
			tableLayoutPanel.Controls.Add(toolStrip, 1, 0);
			tableLayoutPanel.Dock = DockStyle.Top;
			tableLayoutPanel.Location = new System.Drawing.Point(2, 2);
			tableLayoutPanel.Name = "tableLayoutPanel";
			tableLayoutPanel.RowCount = 1;
			tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanel.Size = new System.Drawing.Size(196, 23);
			tableLayoutPanel.TabIndex = 0;
			textBox.AcceptsReturn = true;
			textBox.AutoCompleteMode = AutoCompleteMode.Suggest;
			textBox.Dock = DockStyle.Top;
			textBox.Location = new System.Drawing.Point(0, 0);
			textBox.Margin = new Padding(0);
			textBox.Name = "textBox";
			textBox.Size = new System.Drawing.Size(140, 20);
			textBox.TabIndex = 5;
			textBox.TextChanged += textBox_TextChanged;
			toolStrip.CanOverflow = false;
			toolStrip.Dock = DockStyle.Right;
			toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			toolStrip.Items.AddRange(new ToolStripItem[1]
			{
				buttonFile
			});
			toolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
			toolStrip.Location = new System.Drawing.Point(140, 0);
			toolStrip.Name = "toolStrip";
			toolStrip.Padding = new Padding(2, 0, 0, 0);
			toolStrip.Size = new System.Drawing.Size(56, 23);
			toolStrip.TabIndex = 6;
			buttonFile.Alignment = ToolStripItemAlignment.Right;
			buttonFile.DisplayStyle = ToolStripItemDisplayStyle.Image;
			buttonFile.ImageTransparentColor = System.Drawing.Color.Magenta;
			buttonFile.Margin = new Padding(0);
			buttonFile.Name = "buttonFile";
			buttonFile.Padding = new Padding(0, 3, 0, 0);
			buttonFile.Size = new System.Drawing.Size(23, 23);
			buttonFile.ToolTipText = "Browse";
			buttonFile.Click += buttonFile_Click;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.Controls.Add(tableLayoutPanel);
			base.Name = "FileControl";
			base.Size = new System.Drawing.Size(200, 27);
			tableLayoutPanel.ResumeLayout(false);
			tableLayoutPanel.PerformLayout();
			toolStrip.ResumeLayout(false);
			toolStrip.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
