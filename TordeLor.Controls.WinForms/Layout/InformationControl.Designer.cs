using System.ComponentModel;

namespace TordeLor.Controls.WinForms.Layout
{
	public partial class InformationControl
	{
		private IContainer components;

		private StatusControl statusView;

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
			statusView = new StatusControl();
			SuspendLayout();
			statusView.BackColor = System.Drawing.SystemColors.Info;
			statusView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			statusView.Details = null;
			statusView.Dock = System.Windows.Forms.DockStyle.Fill;
			statusView.ForeColor = System.Drawing.SystemColors.InfoText;
			statusView.Status = string.Empty;
			statusView.StatusType = TordeLor.Engine.InfoType.None;
			statusView.Location = new System.Drawing.Point(2, 2);
			statusView.Name = "statusView";
			statusView.Size = new System.Drawing.Size(196, 32);
			statusView.TabIndex = 0;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.AutoSize = false;
			base.Controls.Add(statusView);
			base.Name = "InformationControl";
			base.Padding = new System.Windows.Forms.Padding(0);
			base.Size = new System.Drawing.Size(200, 42);
			ResumeLayout(false);
		}
	}
}
