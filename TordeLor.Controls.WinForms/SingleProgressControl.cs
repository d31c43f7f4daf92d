using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using TordeLor.Common;

namespace TordeLor.Controls.WinForms
{
	/// <summary>
	/// A really simple UserControl that shows a progress bar with an optional header and footer.
	/// </summary>
	public class SingleProgressControl : UserControl, IProgressControl
	{
		public SingleProgressControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Indicates whether this progress control is used for primary progress.
		/// </summary>
		[DefaultValue(false)]
		public bool IsPrimary { get; set; }

		/// <summary>
		/// Gets or sets the text displayed over the progress bar.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		public string Header
		{
			get { return header.Text; }
			set { ClipboardHelper.InvokeSafe(this, delegate { header.Text = value; }); }
		}

		/// <summary>
		/// Gets or sets the text displayed under the progress bar.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		public string Footer
		{
			get { return footer.Text; }
			set { ClipboardHelper.InvokeSafe(this, delegate { footer.Text = value; }); }
		}

		/// <summary>
		/// Gets or sets the current progress value.
		/// </summary>
		[DefaultValue(0)]
		public decimal Value
		{
			get { return bar.Value; }
			set { ClipboardHelper.InvokeSafe(this, delegate { bar.Value = (int)value; }); }
		}

		/// <summary>
		/// Gets or sets the maximum progress value.
		/// </summary>
		[DefaultValue(0)]
		public decimal Maximum
		{
			get { return bar.Style == ProgressBarStyle.Blocks ? bar.Maximum : 0; }
			set { ClipboardHelper.InvokeSafe(this, delegate { bar.Style = value > 0 ? ProgressBarStyle.Blocks : ProgressBarStyle.Marquee; bar.Maximum = (int)value; }); }
		}

		/// <summary>
		/// Updates progress information in a single method call.
		/// </summary>
		/// <param name="info">The new progress information.</param>
		public void SetInfo(ProgressControlInfo info)
		{
			Maximum = (int)info.Maximum;
			Value = (int)info.Value;
			Header = info.Header;
			Footer = info.Footer;
		}

		#region Required designer stuff

		// Required designer variable.
		private System.ComponentModel.IContainer components = null;
		private Label footer;
		private ProgressBar bar;
		private Label header;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		private void InitializeComponent()
		{
			this.footer = new Label();
			this.bar = new ProgressBar();
			this.header = new Label();
			this.SuspendLayout();
			//
			// footer
			//
			this.footer.AutoEllipsis = true;
			this.footer.Dock = DockStyle.Bottom;
			this.footer.Location = new Point(0, 38);
			this.footer.Name = "footer";
			this.footer.Padding = new Padding(0, 1, 0, 0);
			this.footer.Size = new Size(270, 22);
			this.footer.TabIndex = 4;
			//
			// bar
			//
			this.bar.Dock = DockStyle.Fill;
			this.bar.Location = new Point(0, 15);
			this.bar.MarqueeAnimationSpeed = 50;
			this.bar.Name = "bar";
			this.bar.Size = new Size(270, 23);
			this.bar.Step = 1;
			this.bar.Style = ProgressBarStyle.Marquee;
			this.bar.TabIndex = 2;
			//
			// header
			//
			this.header.AutoEllipsis = true;
			this.header.Dock = DockStyle.Top;
			this.header.Location = new Point(0, 0);
			this.header.Name = "header";
			this.header.Size = new Size(270, 15);
			this.header.TabIndex = 3;
			//
			// SingleProgressControl
			//
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.bar);
			this.Controls.Add(this.header);
			this.Controls.Add(this.footer);
			this.Margin = new Padding(0);
			this.Name = "SingleProgressControl";
			this.Size = new Size(270, 60);
			this.ResumeLayout(false);

		}
	}
}
