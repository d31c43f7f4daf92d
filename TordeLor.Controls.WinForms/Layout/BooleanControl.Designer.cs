using System.ComponentModel;
using System.Windows.Forms;

namespace TordeLor.Controls.WinForms.Layout
{
	public partial class BooleanControl
	{
		private IContainer components;

		private CheckBox checkBox;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			checkBox = new CheckBox();
			SuspendLayout();
			checkBox.Dock = DockStyle.Top;
			checkBox.Location = new System.Drawing.Point(2, 2);
			checkBox.Name = "checkBox";
			checkBox.Size = new System.Drawing.Size(196, 18);
			checkBox.TabIndex = 0;
			checkBox.UseVisualStyleBackColor = true;
			checkBox.CheckedChanged += checkBox_CheckedChanged;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.Controls.Add(checkBox);
			base.Name = "BooleanControl";
			ResumeLayout(false);
		}
	}
}
