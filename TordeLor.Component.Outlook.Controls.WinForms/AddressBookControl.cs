/*
 * Lets the user pick one address book item through a dialog and keeps it as a string in Native.
 * UpdateValue and the button handler each resolve that string to a COM item inside a ComCleaner
 * scope and show its display path in the read-only text box. After a confirmed dialog, the handler
 * also writes the picked item back as a string. Without a Manager connection the button is
 * disabled and the text stays blank.
 */
namespace TordeLor.Component.Outlook.Controls.WinForms
{
	using System;
	using System.Windows.Forms;
	using TordeLor.Common;
	using TordeLor.Controls.WinForms;
	using TordeLor.Controls.WinForms.Layout;
	using static TordeLor.Engine.Component.Outlook.StaticLoaders;
	using TordeLor.Engine.Component.Outlook;
	using TordeLor.Component.Outlook.Native;
	using TordeLor.Component.Outlook.Properties;

	public partial class AddressBookControl : LayoutControl
	{
		/// <summary>
		/// Set through SetProperty and handed to the dialog as its folder type.
		/// </summary>
		private string mMapiFolderType;

		public AddressBookControl()
			: base(new TordeLor.Engine.StringObject())
		{
			InitializeComponent();
		}

		#region Services

		#region ErrorText

		public override string ErrorText
		{
			get
			{
				// Whitespace-only text such as "  " trims to length 0, so the resource message is
				// returned instead of the base error.
				return this.textAddressBook.Text.Trim().Length == 0 ? Resources2.TextResource60 : base.ErrorText;
			}
		}

		#endregion

		#region IsEmpty

		protected override bool IsEmpty
		{
			get
			{
				return string.IsNullOrEmpty(this.Native as string);
			}
		}

		#endregion

		#region UpdateValue

		public override void UpdateValue()
		{
			using (ComCleaner lcoComTracker = new ComCleaner())
			{
				// The item is used for the description before the ComCleaner scope ends, because
				// objects taken through the tracker belong to that scope.
				this.SetFolderDescritpion(this.GetFolderObject(lcoComTracker));

				base.UpdateValue();
			}
		}

		#endregion

		#region SetProperty

		public override bool SetProperty(string id, string value)
		{
			switch (id)
			{
				// Any other id returns false, so the caller knows the property was not taken.
				case LayoutConstants.PropertyIdObjectType: this.mMapiFolderType = value; break;
				default: return false;
			}

			return true;
		}

		#endregion

		#endregion

		#region Processing

		#region SetFolderDescritpion

		private void SetFolderDescritpion(IRJCheckItem psStore)
		{
			string lsDescription = string.Empty;
			bool lbConnected = false;

			// A connection with a null item still enables the button but leaves the text empty.
			if (Manager.IsConnected)
			{
				if (psStore != null)
				{
					lsDescription = OutlookUtils.GetDisplayPath(psStore, false);
				}

				lbConnected = true;
			}

			this.buttonFolder.Enabled = lbConnected;
			this.textAddressBook.Text = lsDescription;
		}

		#endregion

		#region OnButtonFoldersClick

		private void OnButtonFoldersClick(object sender, EventArgs e)
		{
			// The dialog opens only when the control is hosted on a LayoutForm.
			if (base.LayoutForm as LayoutForm != null)
			{
				using (ComCleaner lcoComTracker = new ComCleaner())
				{
					AddressBookControlForm lcoForm = new AddressBookControlForm(lcoComTracker);
					lcoForm.MapiFolderType = this.mMapiFolderType;
					lcoForm.Data = this.GetFolderObject(lcoComTracker);

					if (lcoForm.ShowDialog(this) == DialogResult.OK)
					{
						IRJCheckItem loData = lcoForm.Data;

						this.SetFolderDescritpion(loData);

						this.Native = OutlookAddressConverter.CreateStringFromItem(loData);
					}
				}
			}
		}

		#endregion

		#region Folder

		#region GetFolderObject

		private IRJCheckItem GetFolderObject(ComCleaner comCleaner)
		{
			IRJCheckItem loData = null;
				
			if (Manager.IsConnected)
			{
				loData = comCleaner.Get<IRJCheckItem>(OutlookAddressConverter.CreateItemFromString(this.Native as string, true));

				// When the helper reports false, the item is dropped and the stored string is
				// cleared, so IsEmpty then reports true.
				if (!ComplexControlHelpers.Cleanup(comCleaner, loData))
				{
					loData = null;
					this.Native = null;
				}
			}

			return(loData);
		}

		#endregion

		#endregion

		#endregion

		#region Overridden

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#endregion
	}
}
