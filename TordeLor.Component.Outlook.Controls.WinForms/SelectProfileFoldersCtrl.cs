/*
 * A WinForms control lets the user pick an Outlook profile and check folders or items in a tree,
 * and saves that choice to and from a DataCollection property bag. The selection is kept in one of
 * two forms: propertyItems holds the stored strings while no logon is connected, and items holds
 * the resolved check items once it is. When the logon is connected, the strings are converted and
 * propertyItems is cleared. The Properties setter reads the bag, InitializeUI builds the profile
 * list and the tree, tree check events refresh items, and the Properties getter writes the fields
 * back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TordeLor.Common.UI;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;
using TordeLor.Common;
using TordeLor.Controls.WinForms;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
	/// <summary>
	/// Profile and items selection control.
	/// </summary>
	public class SelectProfileFoldersCtrl : OutlookProfileCtrl, IComponentPropertiesControl, IOutlookControl, IOutlookItemControl
	{
		/// <summary>
		/// Built over the child controls after InitializeComponent has created them; InitializeUI
		/// wraps its work between Start and End.
		/// </summary>
		private readonly ControlBinder state;

		/// <summary>
		/// Set by Initialize; decides whether the profile panel is shown and whether the combo box
		/// is refilled.
		/// </summary>
		private bool showProfiles = false;

		/// <summary>
		/// Passed to the tree's SetIsCheckable when the logon is connected.
		/// </summary>
		private bool showFolders = false;

		private bool showSpecialFolders = false;

		private string inputDescription;

		// deserialized items
		private string[] propertyItems;

		// evaluated items
		private IOutlookCheckItem[] items;

		/// <summary>
		/// Passed to the tree's SetItemType so it shows only this kind of item.
		/// </summary>
		private OutlookItemType filterType;

		#region Properties

		/// <summary>
		/// Gets display name of the control.
		/// </summary>
		public string DisplayName
		{
			get { return Resources2.TextResource68; }
		}

		/// <summary>
		/// Gets description of the control.
		/// </summary>
		public string Description
		{
			get { return Resources2.TextResource69; }
		}

		public string InputDescription
		{
			get { return inputDescription; }
			// A null or empty value keeps the current label text, and the label is hidden only
			// when that text is empty.
			set
			{
				inputDescription = value;
				if (!string.IsNullOrEmpty(inputDescription))
				{
					this.lblDesc.Text = inputDescription;
				}
				this.lblDesc.Visible = !string.IsNullOrEmpty(this.lblDesc.Text);
			}
		}

		/// <summary>
		/// Gets value that indicates if settings are valid.
		/// </summary>
		public override bool Invalid
		{
			// Reports valid (false) only when the base is valid and at least one item is
			// CompleteCheck or OnlyChildren, so a selection that is all Unchecked counts as
			// invalid. When items are not resolved yet, the stored strings are converted without a
			// logon just for this check. Any exception counts as invalid.
			get
			{

				try
				{
					if (!base.Invalid)
					{
						IOutlookCheckItem[] validItems = items;
						if (validItems == null)
						{
							if (propertyItems != null)
							{
								validItems = OutlookItemsConverter.CreateItemsFromStrings(null, propertyItems, true);
							}
						}
						if (validItems != null)
						{
							foreach (IOutlookCheckItem storage in validItems)
							{
								if (storage.CheckState == OutlookCheckState.CompleteCheck
									|| storage.CheckState == OutlookCheckState.OnlyChildren)
								{
									return false;
								}
							}
						}
					}
				}
				catch (Exception)
				{
					return true;
				}

				return true;
			}
		}

		/// <summary>
		/// The selection is stored as strings under a key looked up from resources; the getter and
		/// setter use the same key.
		/// </summary>
		private string[] PropertyItems
		{
			get
			{
				return GetProperty<string[]>(ResourceStrings.GetString(-2085462440));
			}
			set
			{
				SetProperty<string[]>(ResourceStrings.GetString(-2085462440), value);
			}
		}

		private bool PropertyShowSpecialFolders {
			get { 
				return GetProperty<bool>(ResourceStrings.GetString(-2085462415));
			}
			set
			{
				SetProperty<bool>(ResourceStrings.GetString(-2085462415), value);
			}
		}
		#endregion

		#region Initialization

		public SelectProfileFoldersCtrl()
		{
			InitializeComponent();

			this.state = new ControlBinder(this.Controls);

			// Every instance takes the executor's shared logon.
			this.Logon = OutlookExecutor.Logon;
		}

		/// <summary>
		/// Call this before InitializeUI, because InitializeAccordingToProfile reads showProfiles,
		/// showFolders and filterType.
		/// </summary>
		public void Initialize(bool showProfiles, bool showFolders, OutlookItemType filterType)
		{
			this.showProfiles = showProfiles;
			this.showFolders = showFolders;
			this.filterType = filterType;

			this.pnlProfileSelection.Visible = showProfiles;
		}

		/// <summary>
		/// Displays control UI.
		/// </summary>
		public void InitializeUI()
		{
			state.Start();
			try
			{
				InitializeAccordingToProfile();
				UpdateProfile();
			}
			catch(Exception ex)
			{
				// On failure the selection is reset and all child controls are replaced by one
				// label that fills the control and shows the error message.
				ignoreErrors = false;
				profileName = null;
				items = null;

				this.Controls.Clear();
				this.Controls.Add(new Label()
				{
					Text = ex.Message,
					Dock = DockStyle.Fill
				});
			}
			state.End();
		}
		#endregion

		/// <summary>
		/// Returns a text description for the specified properties.
		/// </summary>
		/// <param name="properties">Properties.</param>
		public string GetPropertiesDescription(DataCollection properties)
		{
			// Returns null when setup failed, when the selection is invalid, or when neither form
			// of the selection exists.
			if (InitializeFailed || Invalid)
			{
				return null;
			}

			IOutlookCheckItem[] paths = items;
			if (paths == null)
			{
				if (propertyItems != null)
				{
					paths = OutlookItemsConverter.CreateItemsFromStrings(null, propertyItems, true);
				}
			}

			if (paths != null)
			{
				return OutlookDisplayHelper.FormatCheckDescription(profileName, paths, DescriptionMode.Empty);
			}
			return null;
		}

		/// <summary>
		/// Gets or sets control properties.
		/// </summary>
		public DataCollection[] Properties
		{
			get
			{                                  
				ProfileName = profileName;
				// If the tree was never loaded (items is null), the stored strings are written
				// back unchanged, so the selection made while disconnected is kept.
				PropertyItems = (items == null && propertyItems != null) ? propertyItems : OutlookItemsConverter.CreateStringsFromItems(Logon, items);
				// The executor's run reads the selection as its Object parameter.
				SetProperty(CliTag.Object, PropertyItems);
				PropertyShowSpecialFolders = showSpecialFolders;
				IgnoreErrors = ignoreErrors;

				return properties;
			}

			set
			{
				// A null or empty array becomes one empty collection. Null entries become empty
				// collections, and the rest are replaced by their Clone().
				properties = 
					value == null || value.Length <= 0 ? new DataCollection[] { new DataCollection() } 
					: Array.ConvertAll<DataCollection, DataCollection>(value, delegate(DataCollection source)
					{
						if (source == null)
						{
							return new DataCollection();
						}
						return source.Clone();
					});

				// These reads go through the property accessors, so they must come after
				// properties is assigned above.
				showSpecialFolders = PropertyShowSpecialFolders;
				ignoreErrors = this.IgnoreErrors;
				profileName = this.ProfileName;

				// When connected, the strings are resolved into items now. Otherwise they are
				// kept, and InitializeAccordingToProfile resolves them later.
				if (Logon.IsConnected)
				{
					items = OutlookItemsConverter.CreateItemsFromStrings(Logon, PropertyItems, true);
					propertyItems = null;
				}
				else
				{
					items = null;
					propertyItems = this.PropertyItems;
				}
			}
		}

		/// <summary>
		/// Updates location of the profile.
		/// </summary>
		protected override void UpdateProfile()
		{
			base.UpdateProfile();

			// The stored profile is selected only if the combo box lists it; otherwise the base
			// class's selection stays.
			if (profileName != null && this.cmbProfile.Items.Contains(this.profileName))
			{
				this.cmbProfile.SelectedItem = profileName;
			}
		}

		private void InitializeAccordingToProfile()
		{
			// Refills the profile list and, only when the logon is connected, sets up and loads
			// the tree; when it is not connected, the whole control is disabled.
			profileName = LoadProfile(profileName);
			if (this.showProfiles)
			{
				this.cmbProfile.Items.Clear();

				List<string> profiles = Logon.Profiles;
				if(profiles != null)
				{
					foreach (string profile in profiles)
					{
						this.cmbProfile.Items.Add(profile);
					}
				}
				// A stored profile that Logon.Profiles does not list is added, so UpdateProfile
				// can still select it.
				if (profileName != null && !this.cmbProfile.Items.Contains(this.profileName))
				{
					this.cmbProfile.Items.Add(profileName);
				}
			}

			if (Logon.IsConnected)
			{
				this.tvFolders.Visible = true;

				this.tvFolders.SetIsCheckable(showFolders);
				this.tvFolders.SetItemType(filterType);

				if (propertyItems != null)
				{
					this.items = OutlookItemsConverter.CreateItemsFromStrings(Logon, propertyItems, true);
					this.propertyItems = null;
				}
				this.tvFolders.Load(Logon, items);
				// The handler ignores its arguments; calling it here syncs items with the loaded
				// tree and refreshes the invalid status.
				tvFolders_AfterCheck(null, null);

				this.chkIgnoreErrors.Checked = ignoreErrors;
				this.chkShowSpecialFolders.Checked = showSpecialFolders;

				this.Enabled = true;
			}
			else
			{
				this.Enabled = false;
			}
		}

		private void cmbProfile_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A new profile rebuilds the whole UI, including the profile list and the tree, for
			// that profile.
			profileName = (string)this.cmbProfile.SelectedItem;
			InitializeUI();

			UpdateInvalidStatus();
		}

		private void tvFolders_AfterCheck(object sender, EventArgs e)
		{
			OutlookCheckItem[] storages = this.tvFolders.GetCheckedItems();

			// If the only checked entry is an unchecked root, nothing is selected, so items
			// becomes null rather than a one-element array.
			if (storages.Length == 1 && storages[0].FolderType == OutlookFolderType.Root && storages[0].CheckState == OutlookCheckState.Unchecked)
			{
				this.items = null;
			}
			else
			{
				this.items = storages;
			}

			UpdateInvalidStatus();
		}
		private void chkIgnoreErrors_CheckedChanged(object sender, EventArgs e)
		{
			// Only the field is updated here; the Properties getter writes it to the bag.
			ignoreErrors = this.chkIgnoreErrors.Checked;
		}

		private void chkShowSpecialFolders_CheckedChanged(object sender, EventArgs e)
		{
			showSpecialFolders = this.chkShowSpecialFolders.Checked;
		}


		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only for an explicit Dispose, when disposing is
			// true.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectProfileFoldersCtrl));
			this.cmbProfile = new System.Windows.Forms.ComboBox();
			this.tvFolders = new OutlookFolderTree2();
			this.lblProfile = new System.Windows.Forms.Label();
			this.lblDesc = new System.Windows.Forms.Label();
			this.chkIgnoreErrors = new System.Windows.Forms.CheckBox();
			this.chkShowSpecialFolders = new System.Windows.Forms.CheckBox();
			this.pnlProfileSelection = new System.Windows.Forms.Panel();
			this.pnlProfileSelection.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmbProfile
			// 
			resources.ApplyResources(this.cmbProfile, "cmbProfile");
			this.cmbProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbProfile.FormattingEnabled = true;
			this.cmbProfile.Name = "cmbProfile";
			this.cmbProfile.SelectedIndexChanged += new System.EventHandler(this.cmbProfile_SelectedIndexChanged);
			// 
			// tvFolders
			// 
			resources.ApplyResources(this.tvFolders, "tvFolders");
			this.tvFolders.FullRowSelect = true;
			this.tvFolders.HideSelection = false;
			this.tvFolders.ItemHeight = 20;
			this.tvFolders.Name = "tvFolders";
			this.tvFolders.SetIsReadOnly(false);
			this.tvFolders.ShowLines = false;
			this.tvFolders.AddChangeHandler(new System.EventHandler(this.tvFolders_AfterCheck));
			// 
			// lblProfile
			// 
			resources.ApplyResources(this.lblProfile, "lblProfile");
			this.lblProfile.Name = "lblProfile";
			// 
			// lblDesc
			// 
			resources.ApplyResources(this.lblDesc, "lblDesc");
			this.lblDesc.Name = "lblDesc";
			// 
			// chkIgnoreErrors
			// 
			resources.ApplyResources(this.chkIgnoreErrors, "chkIgnoreErrors");
			this.chkIgnoreErrors.Name = "chkIgnoreErrors";
			this.chkIgnoreErrors.UseVisualStyleBackColor = true;
			this.chkIgnoreErrors.CheckedChanged += new System.EventHandler(this.chkIgnoreErrors_CheckedChanged);
			// 
			// chkShowSpecialFolders
			// 
			resources.ApplyResources(this.chkShowSpecialFolders, "chkShowSpecialFolders");
			this.chkShowSpecialFolders.Name = "chkShowSpecialFolders";
			this.chkShowSpecialFolders.UseVisualStyleBackColor = true;
			this.chkShowSpecialFolders.CheckedChanged += new System.EventHandler(this.chkShowSpecialFolders_CheckedChanged);
			// 
			// pnlProfileSelection
			// 
			this.pnlProfileSelection.Controls.Add(this.lblProfile);
			this.pnlProfileSelection.Controls.Add(this.cmbProfile);
			resources.ApplyResources(this.pnlProfileSelection, "pnlProfileSelection");
			this.pnlProfileSelection.Name = "pnlProfileSelection";
			// 
			// ProfileFoldersCtrl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tvFolders);
			this.Controls.Add(this.lblDesc);
			this.Controls.Add(this.pnlProfileSelection);
			this.Controls.Add(this.chkIgnoreErrors);
			this.Controls.Add(this.chkShowSpecialFolders);
			this.Name = "ProfileFoldersCtrl";
			this.pnlProfileSelection.ResumeLayout(false);
			this.pnlProfileSelection.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ComboBox cmbProfile;
		private OutlookFolderTree2 tvFolders;
		private System.Windows.Forms.Label lblProfile;
		private System.Windows.Forms.Label lblDesc;
		private System.Windows.Forms.CheckBox chkIgnoreErrors;
		private System.Windows.Forms.CheckBox chkShowSpecialFolders;
		private System.Windows.Forms.Panel pnlProfileSelection;
		#endregion
	}

	/// <summary>
	/// Each value except None is a distinct single bit, so values can be combined;
	/// GetPropertiesDescription passes Empty.
	/// </summary>
	internal enum DescriptionMode
	{
		None = 0,
		Empty = 0x01,
		Single = 0x02,
		Storages = 0x04,
		FullPath = 0x08,
		CheckedOnly = 0x10,
		Folders = 0x20,
	}
}
