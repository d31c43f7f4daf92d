using System.ComponentModel;
using System.Windows.Forms;

namespace TordeLor.Controls.WinForms.Layout
{
	public partial class DateControl
	{
		private IContainer components;

		private DateTimePicker dateTimePicker;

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
			dateTimePicker = new DateTimePicker();
			SuspendLayout();
			dateTimePicker.Dock = DockStyle.Top;
			dateTimePicker.Location = new System.Drawing.Point(2, 2);
			dateTimePicker.Name = "dateTimePicker";
			dateTimePicker.Size = new System.Drawing.Size(196, 20);
			dateTimePicker.TabIndex = 0;
			dateTimePicker.ValueChanged += dateTimePicker_ValueChanged;
			Controls.Add(dateTimePicker);
			Name = "DateControl";
			ResumeLayout(false);
		}
	}
}
