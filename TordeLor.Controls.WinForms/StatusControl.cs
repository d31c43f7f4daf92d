/*
 * Shows a bordered, info-colored panel with a status message, a system icon for the info type, a
 * details link and a clickable picture. Set feeds StatusType, Status and Details. StatusType picks
 * the icon, the picture's image and the picture's launch target. The details text and the launch
 * target are stored in the Tag of the link and the picture, and the click handlers read them back
 * from there. An empty Status hides the whole control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;

using TordeLor.Common;
using TordeLor.Engine;

namespace TordeLor.Controls.WinForms
{
	/// <summary>
	/// Control displaying status information.
	/// </summary>
	public class StatusControl : UserControl
	{
		public StatusControl()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}

		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatusControl));
			this.labelStatus = new System.Windows.Forms.Label();
			this.linkDetails = new System.Windows.Forms.LinkLabel();
			this.pictureStatus = new System.Windows.Forms.PictureBox();
			this.pictureDonate = new System.Windows.Forms.PictureBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pictureStatus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureDonate)).BeginInit();
			this.SuspendLayout();
			// labelStatus
			//
			resources.ApplyResources(this.labelStatus, "labelStatus");
			this.labelStatus.Name = "labelStatus";
			//
			// linkDetails
			//
			resources.ApplyResources(this.linkDetails, "linkDetails");
			this.linkDetails.Name = "linkDetails";
			this.linkDetails.TabStop = true;
			this.linkDetails.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnDetailsClicked);
			//
			// pictureStatus
			//
			resources.ApplyResources(this.pictureStatus, "pictureStatus");
			this.pictureStatus.Name = "pictureStatus";
			this.pictureStatus.TabStop = false;
			//
			// pictureDonate
			//
			this.pictureDonate.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.pictureDonate, "pictureDonate");
			this.pictureDonate.Name = "pictureDonate";
			this.pictureDonate.TabStop = false;
			this.toolTip.SetToolTip(this.pictureDonate, resources.GetString("pictureDonate.ToolTip"));
			this.pictureDonate.Click += new System.EventHandler(this.OnDonateClick);
			//
			// StatusControl
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Info;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.labelStatus);
			this.Controls.Add(this.linkDetails);
			this.Controls.Add(this.pictureStatus);
			this.Controls.Add(this.pictureDonate);
			this.ForeColor = System.Drawing.SystemColors.InfoText;
			this.Name = "StatusControl";
			((System.ComponentModel.ISupportInitialize)(this.pictureStatus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureDonate)).EndInit();
			this.ResumeLayout(false);
		}

		System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.LinkLabel linkDetails;
		private System.Windows.Forms.PictureBox pictureStatus;
		private System.Windows.Forms.PictureBox pictureDonate;
		private System.Windows.Forms.ToolTip toolTip;
		InfoType statusType;

		/// <summary>
		/// Gets or sets the current status icon type.
		/// </summary>
		public InfoType StatusType
		{
			get { return statusType; }
			set
			{
				statusType = value;
				Icon icon = null;
				Image image = null;
				// For a type the switch does not list, such as None, icon and image stay null. The
				// status icon is then hidden, the clickable picture gets zero width, and
				// SetDonateLink is not called.
				switch (statusType)
				{
					case InfoType.Information:
						icon = SystemIcons.Information;
						image = Images.ImageDonate;
						SetDonateLink(StringStore.Get(1566812559) + 20);
						break;
					case InfoType.Warning:
						icon = SystemIcons.Warning;
						image = Resources2.GetImageDonateUp();
						SetDonateLink(StringStore.Get(1566812205) + 20);
						break;
					case InfoType.Error:
						icon = SystemIcons.Error;
						image = Resources2.GetImageDonateDown();
						SetDonateLink(StringStore.Get(1566812205) + 20 + 'e');
						break;
				}
				// The width is the image width plus 4 pixels, so a 16-pixel image gives a width of
				// 20.
				pictureDonate.Width = image != null ? image.Width + 4 : 0;
				pictureDonate.Image = image;
				pictureStatus.Image = icon != null ? Utilities.GetIconBitmap(icon, 32, 32) : null;
				pictureStatus.Visible = icon != null;
			}
		}

		/// <summary>
		/// Gets or sets the error status text.
		/// </summary>
		[Localizable(true)]
		public string Status
		{
			get { return labelStatus.Text; }
			set { labelStatus.Text = value; this.Visible = !String.IsNullOrEmpty(value); }
		}

		/// <summary>
		/// Gets or sets the details of the error status
		/// </summary>
		[Localizable(true)]
		public string Details
		{
			get { return linkDetails.Tag as string; }
			// An empty value hides the link, so OnDetailsClicked only runs when there is text to
			// show.
			set { linkDetails.Tag = value; linkDetails.Visible = !String.IsNullOrEmpty(value); }
		}

		string DonateLocation
		{
			get { return pictureDonate.Tag as string; }
		}

		void SetDonateLink(string link)
		{
			pictureDonate.Tag = link;
			pictureDonate.Visible = !String.IsNullOrEmpty(link);
		}

		/// <summary>
		/// Updates all status information in a single method call.
		/// </summary>
		/// <param name="info">The error text.</param>
		/// <param name="type">The information type.</param>
		/// <param name="details">The error details text.</param>
		public void Set(string info = null, InfoType type = InfoType.None, string details = null)
		{
			// All three values are always overwritten, so any argument left out clears what was
			// shown before.
			StatusType = type;
			Status = info;
			Details = details;
		}

		void OnDetailsClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			MessageBoxIcon icon;
			string caption;
			// The switch reads the stored type, so None falls into the default Information branch
			// just as Information does.
			switch (statusType)
			{
				case InfoType.Error:
					icon = MessageBoxIcon.Hand;
					caption = Resources2.GetMessageBoxError();
					break;
				case InfoType.Warning:
					icon = MessageBoxIcon.Exclamation;
					caption = Resources2.GetMessageBoxWarning();
					break;
				default:
					icon = MessageBoxIcon.Information;
					caption = Resources2.GetMessageBoxInformation();
					break;
			}
			MessageBox.Show(Details, caption, MessageBoxButtons.OK, icon);
		}

		void OnDonateClick(object sender, EventArgs e)
		{
			var target = DonateLocation;
			// An empty target starts nothing. Any exception from Process.Start is caught and
			// ignored.
			if (!String.IsNullOrEmpty(target))
			{
				var info = new ProcessStartInfo { UseShellExecute = true, FileName = target };
				using (var process = new Process { StartInfo = info })
				try { process.Start(); }
				catch
				{
				}
			}
		}
   }
}
