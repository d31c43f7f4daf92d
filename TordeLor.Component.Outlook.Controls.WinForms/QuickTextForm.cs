/*
 * Edits a list of quick-text items in a dialog. The constructor clones the repository's items into
 * a working list, and OnLoad adds one grid row per item; each row's Tag holds that same cloned
 * object. When exactly one row is selected, UpdateState makes it the current item and copies its
 * fields into the details panel. The name, text and hotkey handlers then write edits straight back
 * to that object and enable the save button, which serves as the dirty flag. Saving, or answering
 * Yes when closing, passes the whole working list to repository.SetItems; answering No discards
 * it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Controls.WinForms;
using Images = TordeLor.Controls.WinForms.Images;

internal sealed class QuickTextForm : Form
{
	/// <summary>
	/// Set only through SetCurrentItem from UpdateState; null unless exactly one grid row is
	/// selected.
	/// </summary>
	private IOutlookQuickTextItem selectedItem;
	/// <summary>
	/// Working copies shared by reference with the grid rows' Tag values, so an edit made through
	/// either is seen by both; they are persisted only through repository.SetItems.
	/// </summary>
	private List<IOutlookQuickTextItem> items;
	private ControlBinder controlBinder;
	private QuickTextRepository repository;

	public QuickTextForm(QuickTextRepository repository)
	{
		OutlookDisplayHelper.ApplyCulture(this, null);

		InitializeComponent();

		// Icon
		this.Icon = Images.IconMain;

		// Only the button's place on the form is removed; the field stays alive and
		// OnHelpRequested still calls PerformClick on it.
		this.Controls.Remove(this.helpButton);

		this.repository = repository;

		// Create a deep copy of the persistent stuff
		this.items = new List<IOutlookQuickTextItem>();

		// Cloning keeps edits, removals and additions away from the repository's objects until the
		// list is saved.
		foreach (IOutlookQuickTextItem i in repository.GetItems())
		{
			this.items.Add(i.Clone());
		}

		this.newButton.Image = Images.ImageNew16;
		this.copyButton.Image = Images.ImageCopy16;
		this.removeButton.Image = Images.ImageDelete16;
		this.favoriteToolStripButton.Image = Images.ImageFavorite16;
		this.unfavoriteToolStripButton.Image = Images.ImageUnfavorite16;
		this.ClearHotkeyButton.Image = Images.ImageDelete16;
		this.newToolStripDropDownButton.Image = Images.ImageNew16;
		this.saveButton.Image = Images.ImageSave16;
		this.helpButton.Image = TordeLor.Controls.WinForms.Images.ImageHelp16;
		this.exitButton.Image = Images.ImageExit16;

		// Each comma-separated entry becomes an item in the insert drop-down. Its tooltip is
		// looked up under a prefix string plus the entry, and clicking it pastes the entry between
		// two resource strings at the text box caret, replacing any selection.
		foreach (string t in ResourceStrings.GetString(-2085456937).Split(new char[] { ',' }))
		{
			ToolStripItem i = this.newToolStripDropDownButton.DropDownItems.Add(t);

			i.ToolTipText = Resources2.ResourceManager.GetString(ResourceStrings.GetString(-2085456976) + t);

			// The handler captures the i declared inside this loop body, so each drop-down item
			// pastes its own text.
			i.Click += delegate
			{
				this.textTextBox.Paste(ResourceStrings.GetString(-2085462470) + i.Text + ResourceStrings.GetString(-2085462478));
			};
		}

		this.controlBinder = new ControlBinder(this.Controls);
	}

	protected override void Dispose(bool disposing)
	{
		// Clean up any resources being used.
		if (disposing)
		{
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}

		base.Dispose(disposing);
	}

	public IOutlookQuickTextItem GetCurrentItem()
	{
		return this.selectedItem;
	}

	private void SetCurrentItem(IOutlookQuickTextItem item)
	{
		this.selectedItem = item;
	}

	/// <summary>
	/// No separate field holds the dirty state; the save button's Enabled flag is the state, so
	/// enabling save and marking changes are one operation.
	/// </summary>
	private bool DataGridChanged
	{
		get
		{
			return this.saveButton.Enabled;
		}

		set
		{
			this.saveButton.Enabled = value;
		}
	}

	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);

		foreach (IOutlookQuickTextItem item in this.items)
		{
			this.AddItem(item);
		}

		// Sorting by name and then clearing the selection leaves no current item, so the following
		// UpdateState disables the details panel.
		this.itemsDataGridView.Sort(this.itemNameColumn, System.ComponentModel.ListSortDirection.Ascending);
		this.itemsDataGridView.ClearSelection();

		// Update the button state
		this.UpdateState();
	}

	protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
	{
		// Yes saves and lets the close go on, No closes without saving, and Cancel keeps the form
		// open.
		if (this.DataGridChanged)
		{
			DialogResult dr = MessageBox.Show(
				Resources2.TextResource86,
				this.Text,
				MessageBoxButtons.YesNoCancel,
				MessageBoxIcon.Question
			);

			if (dr == DialogResult.Yes)
			{
				this.repository.SetItems(this.items, OutlookSetupComponent.GetSettingsRoot());
			}
			else if (dr != DialogResult.No)
			{
				e.Cancel = true;
			}
		}

		base.OnClosing(e);
	}

	protected override void OnHelpRequested(HelpEventArgs e)
	{
		this.helpButton.PerformClick();
	}

	/// <summary>
	/// Rows.Add() returns the index of the new empty row, which is used to fetch the row itself.
	/// </summary>
	private void AddItem(IOutlookQuickTextItem item)
	{
		// Add a new row to the grid
		var dgvr = this.itemsDataGridView.Rows[
			this.itemsDataGridView.Rows.Add()
		];

		// Track Quick Text item
		dgvr.Tag = item;

		dgvr.Cells[this.favoriteColumn.Index].Value = (
			item.IsFavorite ? Images.ImageFavorite16 : Images.ImageUnfavorite16
		);

		dgvr.Cells[this.itemNameColumn.Index].Value = item.Name;
	}

	/// <summary>
	/// Suspends the binder while it fills the details controls. The remove and favorite buttons
	/// need at least one selected row; copy, OK and the details panel need exactly one.
	/// </summary>
	private void UpdateState()
	{
		this.controlBinder.Suspend();

		// By default, disable the favorite and delete buttons
		this.removeButton.Enabled = this.favoriteToolStripButton.Enabled = this.unfavoriteToolStripButton.Enabled = (this.itemsDataGridView.SelectedRows.Count > 0);

		// If multiple rows are selected, disable the entire details panel
		if (this.itemsDataGridView.SelectedRows.Count == 1)
		{
			this.SetCurrentItem((IOutlookQuickTextItem)this.itemsDataGridView.SelectedRows[0].Tag);
		}
		else
		{
			this.SetCurrentItem(null);
		}

		// Proces selection
		if (this.GetCurrentItem() != null)
		{
			// Show details panel
			this.splitContainer.Panel2.Enabled = true;

			// Enable the copy button
			this.copyButton.Enabled = true;
			this.okButton.Enabled = true;

			this.itemNameTextBox.Text = this.GetCurrentItem().Name;
			this.textTextBox.Text = this.GetCurrentItem().Text;
			// Puts the caret at the end of the loaded text, so that inserts from the drop-down
			// append there.
			this.textTextBox.Select(this.textTextBox.Text.Length, 0);
			this.hotkeyControl.Hotkey = (Keys)this.GetCurrentItem().HotKey;
			this.hotkeyControl.HotkeyModifiers = (Keys)this.GetCurrentItem().HotKeyModifier;
		}
		else
		{
			// Disable details panel
			this.splitContainer.Panel2.Enabled = this.okButton.Enabled = this.copyButton.Enabled = false;

			this.itemNameTextBox.Text = this.textTextBox.Text = null;
			this.hotkeyControl.Reset();
		}

		this.controlBinder.Resume();
	}

	/// <summary>
	/// Predicate for Utilities.Find: matches a row whose Tag is the current item object by
	/// reference.
	/// </summary>
	private bool IsParentRow(DataGridViewRow dgvr)
	{
		return dgvr.Tag == this.GetCurrentItem();
	}

	private void HelpButton_Click(object sender, EventArgs e)
	{
		Utilities.ShowHelp(ResourceStrings.GetString(-2085456980), true);
	}

	private void SaveButton_Click(object sender, EventArgs e)
	{
		this.repository.SetItems(this.items, OutlookSetupComponent.GetSettingsRoot());

		this.DataGridChanged = false;
	}

	private void NewButton_Click(object sender, EventArgs e)
	{
		IOutlookQuickTextItem newItem;

		// The copy and new buttons share this handler. A copy gets a fresh Id and no hotkey; it
		// keeps the other fields of the selected item.
		if (sender == this.copyButton)
		{
			// Assign new GUID
			// Reset hotkeys
			newItem = this.GetCurrentItem().Clone();

			newItem.Id = Guid.NewGuid();
			newItem.HotKey = newItem.HotKeyModifier = 0;
		}
		else
		{
			newItem = new QuickTextItem()
			{
				Id = Guid.NewGuid(),
				Name = Resources2.TextResource70
			};
		}

		string name = newItem.Name;
		int index = 1;

		// The suffix is always built from the base name. For example, if "X" and "X 1" already
		// exist, the loop tries "X 1" and then settles on "X 2".
		while (this.items.Exists(x => (x.Name == name)))
		{
			name = newItem.Name + ' ' + index.ToString();

			index++;
		}

		newItem.Name = name;

		this.items.Add(newItem);
		this.AddItem(newItem);

		// Make sure the newly added row is visible
		// By first clearing the selection
		// Then set the row selected
		// And finally set the current cell
		this.itemsDataGridView.ClearSelection();
		// AddItem appended the row and no re-sort happens here, so it is the last row. Selecting
		// it raises SelectionChanged, which makes it the current item, and setting CurrentCell
		// scrolls it into view.
		this.itemsDataGridView.Rows[this.itemsDataGridView.RowCount - 1].Selected = true;
		this.itemsDataGridView.CurrentCell = this.itemsDataGridView.SelectedRows[0].Cells[0];

		this.DataGridChanged = true;
	}

	private void RemoveButton_Click(object sender, EventArgs e)
	{
		// Walks the selection backwards because each removal shrinks SelectedRows.
		for (int i = (this.itemsDataGridView.SelectedRows.Count - 1); i >= 0; i--)
		{
			DataGridViewRow dgvr = this.itemsDataGridView.SelectedRows[i];

			this.items.Remove(
				(IOutlookQuickTextItem)dgvr.Tag
			);

			this.itemsDataGridView.Rows.Remove(
				dgvr
			);
		}

		this.DataGridChanged = true;

		this.UpdateState();
	}

	private void FavoriteToolStripButton_Click(object sender, EventArgs e)
	{
		// The favorite and unfavorite buttons share this handler; the sender decides the value,
		// which is applied to every selected row and its image.
		bool isFavorite = (sender == this.favoriteToolStripButton);

		foreach (DataGridViewRow dgvr in this.itemsDataGridView.SelectedRows)
		{
			((QuickTextItem)dgvr.Tag).IsFavorite = isFavorite;
			dgvr.Cells[this.favoriteColumn.Index].Value = (
				isFavorite ? Images.ImageFavorite16 : Images.ImageUnfavorite16
			);
		}

		this.DataGridChanged = true;
	}

	private void ItemNameTextBox_TextChanged(object sender, EventArgs e)
	{
		// Change in UI
		this.GetCurrentItem().Name = this.itemNameTextBox.Text;

		// Keeps the grid's name cell in step with the edited name by finding the row that holds
		// the current item.
		DataGridViewRow dgvr = Utilities.Find<DataGridViewRow>(this.itemsDataGridView.Rows, this.IsParentRow);

		dgvr.Cells[this.itemNameColumn.Index].Value = this.GetCurrentItem().Name;

		this.DataGridChanged = true;
	}

	private void TextTextBox_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Insert)
		{
			// Only a bare Insert opens the drop-down; Insert with any modifier keeps its default
			// behavior.
			if (e.Modifiers == 0)
			{
				e.Handled = true;

				this.newToolStripDropDownButton.ShowDropDown();
			}
		}
	}

	private void TextTextBox_TextChanged(object sender, EventArgs e)
	{
		this.GetCurrentItem().Text = this.textTextBox.Text;
		this.DataGridChanged = true;
	}

	private void HotkeyControl_TextChanged(object sender, EventArgs e)
	{
		if (this.GetCurrentItem() != null)
		{
			this.DataGridChanged = true;
			// Keys values are stored as ints on the item; UpdateState then reloads the panel from
			// the item.
			this.GetCurrentItem().HotKey = (int)this.hotkeyControl.Hotkey;
			this.GetCurrentItem().HotKeyModifier = (int)this.hotkeyControl.HotkeyModifiers;

			this.UpdateState();
		}
	}

	private void ClearHotkeyButton_Click(object sender, EventArgs e)
	{
		this.GetCurrentItem().HotKey = 0;
		this.GetCurrentItem().HotKeyModifier = 0;

		this.hotkeyControl.Reset();

		this.DataGridChanged = true;
	}

	private void ItemsDataGridView_SelectionChanged(object sender, EventArgs e)
	{
		this.UpdateState();
	}

	/// <summary>
	/// Header clicks arrive with RowIndex -1 and are ignored. The clicked row's state picks the
	/// direction, and the button handler applies it to all selected rows.
	/// </summary>
	private void ItemsDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
	{
		if (e.RowIndex >= 0)
		{
			// Only allow the favorite cell to respond to events
			if (e.ColumnIndex == this.favoriteColumn.Index)
			{
				if (((QuickTextItem)this.itemsDataGridView.Rows[e.RowIndex].Tag).IsFavorite)
				{
					this.unfavoriteToolStripButton.PerformClick();
				}
				else
				{
					this.favoriteToolStripButton.PerformClick();
				}
			}
		}
	}

	private void ItemsDataGridView_KeyDown(object sender, KeyEventArgs e)
	{
		// Space marks every selected row as a favorite if any of them is not one; otherwise it
		// clears the favorite mark on all of them. Return clicks OK, whose DialogResult closes the
		// dialog through OnClosing.
		if (e.KeyCode == Keys.Space)
		{
			// Handle this event
			e.Handled = true;

			foreach (DataGridViewRow dgvr in this.itemsDataGridView.SelectedRows)
			{
				// Check if any of the selected rows is NOT favorite
				if (!((QuickTextItem)dgvr.Tag).IsFavorite)
				{
					// Send a button click event
					this.favoriteToolStripButton.PerformClick();

					return;
				}
			}

			// If we made it here, they're all favorites, so let's remove them from Favorites
			this.unfavoriteToolStripButton.PerformClick();
		}
		else if (e.KeyCode == Keys.Return)
		{
			// Handle this event
			e.Handled = true;

			// Confirm
			this.okButton.PerformClick();
		}
	}

	private System.ComponentModel.IContainer components;
	private TabbableToolStrip mainToolStrip;
	private ToolStripButton removeButton;
	private ToolStripLabel itemsToolStripLabel;
	private ToolStripButton newButton;
	private Button saveButton;
	private Button exitButton;
	private Button okButton;
	private Button helpButton;
	private Label itemNameLabel;
	private TextBox itemNameTextBox;
	private TextBox textTextBox;
	private TabbableToolStrip textToolStrip;
	private ToolStripLabel textToolStripLabel;
	private ToolStripDropDownButton newToolStripDropDownButton;
	private SplitContainer splitContainer;
	private DataGridView itemsDataGridView;
	private DataGridViewImageColumn favoriteColumn;
	private DataGridViewTextBoxColumn itemNameColumn;
	private Panel hotkeyPanel;
	private TordeLor.Component.Outlook.Controls.WinForms.HotkeyControl hotkeyControl;
	private Label hotkeyLabel;
	private TabbableToolStrip hotkeyToolStrip;
	protected ToolStripButton ClearHotkeyButton;
	private ToolStripSeparator favoriteSeparator;
	private ToolStripButton favoriteToolStripButton;
	private ToolStripButton unfavoriteToolStripButton;
	private ToolStripButton copyButton;

	/// <summary>
	/// Builds and lays out the controls from resources. Copy and new share NewButton_Click, and
	/// favorite and unfavorite share FavoriteToolStripButton_Click. The exit button is the
	/// CancelButton and returns Cancel; OK returns OK.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuickTextForm));
		this.splitContainer = new SplitContainer();
		this.itemsDataGridView = new DataGridView();
		this.favoriteColumn = new DataGridViewImageColumn();
		this.itemNameColumn = new DataGridViewTextBoxColumn();
		this.textTextBox = new TextBox();
		this.hotkeyPanel = new Panel();
		this.hotkeyToolStrip = new TabbableToolStrip();
		this.ClearHotkeyButton = new ToolStripButton();
		this.hotkeyControl = new TordeLor.Component.Outlook.Controls.WinForms.HotkeyControl();
		this.hotkeyLabel = new Label();
		this.textToolStrip = new TabbableToolStrip();
		this.textToolStripLabel = new ToolStripLabel();
		this.newToolStripDropDownButton = new ToolStripDropDownButton();
		this.itemNameTextBox = new TextBox();
		this.itemNameLabel = new Label();
		this.saveButton = new Button();
		this.exitButton = new Button();
		this.okButton = new Button();
		this.helpButton = new Button();
		this.mainToolStrip = new TabbableToolStrip();
		this.removeButton = new ToolStripButton();
		this.itemsToolStripLabel = new ToolStripLabel();
		this.copyButton = new ToolStripButton();
		this.newButton = new ToolStripButton();
		this.favoriteSeparator = new ToolStripSeparator();
		this.unfavoriteToolStripButton = new ToolStripButton();
		this.favoriteToolStripButton = new ToolStripButton();
		this.splitContainer.Panel1.SuspendLayout();
		this.splitContainer.Panel2.SuspendLayout();
		this.splitContainer.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.itemsDataGridView).BeginInit();
		this.hotkeyPanel.SuspendLayout();
		this.hotkeyToolStrip.SuspendLayout();
		this.textToolStrip.SuspendLayout();
		this.mainToolStrip.SuspendLayout();
		this.SuspendLayout();
		// 
		// splitContainer
		// 
		resources.ApplyResources(this.splitContainer, ResourceStrings.GetString(-2085462955));
		this.splitContainer.FixedPanel = FixedPanel.Panel1;
		this.splitContainer.Name = ResourceStrings.GetString(-2085462955);
		this.splitContainer.Panel1.Controls.Add(this.itemsDataGridView);
		this.splitContainer.Panel2.Controls.Add(this.textTextBox);
		this.splitContainer.Panel2.Controls.Add(this.hotkeyPanel);
		this.splitContainer.Panel2.Controls.Add(this.textToolStrip);
		this.splitContainer.Panel2.Controls.Add(this.itemNameTextBox);
		this.splitContainer.Panel2.Controls.Add(this.itemNameLabel);
		// 
		// itemsDataGridView
		// 
		this.itemsDataGridView.AllowUserToAddRows = false;
		this.itemsDataGridView.AllowUserToDeleteRows = false;
		this.itemsDataGridView.AllowUserToResizeColumns = false;
		this.itemsDataGridView.AllowUserToResizeRows = false;
		this.itemsDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
		this.itemsDataGridView.BorderStyle = BorderStyle.Fixed3D;
		this.itemsDataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
		this.itemsDataGridView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
		resources.ApplyResources(this.itemsDataGridView, ResourceStrings.GetString(-2085465346));
		this.itemsDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
		this.itemsDataGridView.ColumnHeadersVisible = false;
		this.itemsDataGridView.Columns.AddRange(new DataGridViewColumn[] {
			this.favoriteColumn,
			this.itemNameColumn});
		this.itemsDataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
		this.itemsDataGridView.Name = ResourceStrings.GetString(-2085465346);
		this.itemsDataGridView.ReadOnly = true;
		this.itemsDataGridView.RowHeadersVisible = false;
		this.itemsDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
		this.itemsDataGridView.StandardTab = true;
		this.itemsDataGridView.CellContentClick += new DataGridViewCellEventHandler(this.ItemsDataGridView_CellContentClick);
		this.itemsDataGridView.SelectionChanged += new EventHandler(this.ItemsDataGridView_SelectionChanged);
		this.itemsDataGridView.KeyDown += new KeyEventHandler(this.ItemsDataGridView_KeyDown);
		// 
		// favoriteColumn
		// 
		this.favoriteColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
		resources.ApplyResources(this.favoriteColumn, ResourceStrings.GetString(-2085456893));
		this.favoriteColumn.Name = ResourceStrings.GetString(-2085456893);
		this.favoriteColumn.ReadOnly = true;
		// 
		// itemNameColumn
		// 
		this.itemNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
		resources.ApplyResources(this.itemNameColumn, ResourceStrings.GetString(-2085464754));
		this.itemNameColumn.Name = ResourceStrings.GetString(-2085464754);
		this.itemNameColumn.ReadOnly = true;
		// 
		// textTextBox
		// 
		resources.ApplyResources(this.textTextBox, ResourceStrings.GetString(-2085456650));
		this.textTextBox.Name = ResourceStrings.GetString(-2085456650);
		this.textTextBox.TextChanged += new EventHandler(this.TextTextBox_TextChanged);
		this.textTextBox.KeyDown += new KeyEventHandler(this.TextTextBox_KeyDown);
		// 
		// hotkeyPanel
		// 
		this.hotkeyPanel.Controls.Add(this.hotkeyToolStrip);
		this.hotkeyPanel.Controls.Add(this.hotkeyControl);
		this.hotkeyPanel.Controls.Add(this.hotkeyLabel);
		resources.ApplyResources(this.hotkeyPanel, ResourceStrings.GetString(-2085456665));
		this.hotkeyPanel.Name = ResourceStrings.GetString(-2085456665);
		// 
		// hotkeyToolStrip
		// 
		resources.ApplyResources(this.hotkeyToolStrip, ResourceStrings.GetString(-2085464168));
		this.hotkeyToolStrip.CanOverflow = false;
		this.hotkeyToolStrip.GripStyle = ToolStripGripStyle.Hidden;
		this.hotkeyToolStrip.Items.AddRange(new ToolStripItem[] {
			this.ClearHotkeyButton});
		this.hotkeyToolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
		this.hotkeyToolStrip.Name = ResourceStrings.GetString(-2085464168);
		// 
		// ClearHotkeyButton
		// 
		this.ClearHotkeyButton.Alignment = ToolStripItemAlignment.Right;
		this.ClearHotkeyButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
		resources.ApplyResources(this.ClearHotkeyButton, ResourceStrings.GetString(-2085456693));
		this.ClearHotkeyButton.Margin = new Padding(0);
		this.ClearHotkeyButton.Name = ResourceStrings.GetString(-2085456693);
		this.ClearHotkeyButton.Padding = new Padding(0, 3, 0, 0);
		this.ClearHotkeyButton.Click += new EventHandler(this.ClearHotkeyButton_Click);
		// 
		// hotkeyControl
		// 
		resources.ApplyResources(this.hotkeyControl, ResourceStrings.GetString(-2085456720));
		this.hotkeyControl.Name = ResourceStrings.GetString(-2085456720);
		this.hotkeyControl.TextChanged += new EventHandler(this.HotkeyControl_TextChanged);
		// 
		// hotkeyLabel
		// 
		resources.ApplyResources(this.hotkeyLabel, ResourceStrings.GetString(-2085456729));
		this.hotkeyLabel.Name = ResourceStrings.GetString(-2085456729);
		// 
		// textToolStrip
		// 
		resources.ApplyResources(this.textToolStrip, ResourceStrings.GetString(-2085456757));
		this.textToolStrip.GripStyle = ToolStripGripStyle.Hidden;
		this.textToolStrip.Items.AddRange(new ToolStripItem[] {
			this.textToolStripLabel,
			this.newToolStripDropDownButton});
		this.textToolStrip.Name = ResourceStrings.GetString(-2085456757);
		// 
		// textToolStripLabel
		// 
		this.textToolStripLabel.Margin = new Padding(0);
		this.textToolStripLabel.Name = ResourceStrings.GetString(-2085467008);
		this.textToolStripLabel.Overflow = ToolStripItemOverflow.Never;
		this.textToolStripLabel.Padding = new Padding(0, 0, 0, 4);
		resources.ApplyResources(this.textToolStripLabel, ResourceStrings.GetString(-2085467008));
		// 
		// newToolStripDropDownButton
		// 
		this.newToolStripDropDownButton.Alignment = ToolStripItemAlignment.Right;
		resources.ApplyResources(this.newToolStripDropDownButton, ResourceStrings.GetString(-2085457025));
		this.newToolStripDropDownButton.Name = ResourceStrings.GetString(-2085457025);
		// 
		// itemNameTextBox
		// 
		resources.ApplyResources(this.itemNameTextBox, ResourceStrings.GetString(-2085457053));
		this.itemNameTextBox.Name = ResourceStrings.GetString(-2085457053);
		this.itemNameTextBox.TextChanged += new EventHandler(this.ItemNameTextBox_TextChanged);
		// 
		// itemNameLabel
		// 
		resources.ApplyResources(this.itemNameLabel, ResourceStrings.GetString(-2085457060));
		this.itemNameLabel.Name = ResourceStrings.GetString(-2085457060);
		// 
		// saveButton
		// 
		resources.ApplyResources(this.saveButton, ResourceStrings.GetString(-2085462051));
		this.saveButton.Name = ResourceStrings.GetString(-2085462051);
		this.saveButton.UseVisualStyleBackColor = true;
		this.saveButton.Click += new EventHandler(this.SaveButton_Click);
		// 
		// exitButton
		// 
		resources.ApplyResources(this.exitButton, ResourceStrings.GetString(-2085466359));
		this.exitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.exitButton.Name = ResourceStrings.GetString(-2085466359);
		this.exitButton.UseVisualStyleBackColor = true;
		// 
		// okButton
		// 
		resources.ApplyResources(this.okButton, ResourceStrings.GetString(-2085457076));
		this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.okButton.Name = ResourceStrings.GetString(-2085457076);
		this.okButton.UseVisualStyleBackColor = true;
		// 
		// helpButton
		// 
		resources.ApplyResources(this.helpButton, ResourceStrings.GetString(-2085466703));
		this.helpButton.Name = ResourceStrings.GetString(-2085466703);
		this.helpButton.UseVisualStyleBackColor = true;
		this.helpButton.Click += new EventHandler(this.HelpButton_Click);
		// 
		// mainToolStrip
		// 
		resources.ApplyResources(this.mainToolStrip, ResourceStrings.GetString(-2085464797));
		this.mainToolStrip.GripStyle = ToolStripGripStyle.Hidden;
		this.mainToolStrip.Items.AddRange(new ToolStripItem[] {
			this.removeButton,
			this.itemsToolStripLabel,
			this.copyButton,
			this.newButton,
			this.favoriteSeparator,
			this.unfavoriteToolStripButton,
			this.favoriteToolStripButton});
		this.mainToolStrip.Name = ResourceStrings.GetString(-2085464797);
		// 
		// removeButton
		// 
		this.removeButton.Alignment = ToolStripItemAlignment.Right;
		this.removeButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
		resources.ApplyResources(this.removeButton, ResourceStrings.GetString(-2085464599));
		this.removeButton.Margin = new Padding(0);
		this.removeButton.Name = ResourceStrings.GetString(-2085464599);
		this.removeButton.Padding = new Padding(0, 0, 0, 4);
		this.removeButton.Click += new EventHandler(this.RemoveButton_Click);
		// 
		// itemsToolStripLabel
		// 
		this.itemsToolStripLabel.Margin = new Padding(0);
		this.itemsToolStripLabel.Name = ResourceStrings.GetString(-2085457103);
		this.itemsToolStripLabel.Overflow = ToolStripItemOverflow.Never;
		this.itemsToolStripLabel.Padding = new Padding(0, 0, 0, 4);
		resources.ApplyResources(this.itemsToolStripLabel, ResourceStrings.GetString(-2085457103));
		// 
		// copyButton
		// 
		this.copyButton.Alignment = ToolStripItemAlignment.Right;
		this.copyButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
		resources.ApplyResources(this.copyButton, ResourceStrings.GetString(-2085462812));
		this.copyButton.Margin = new Padding(0);
		this.copyButton.Name = ResourceStrings.GetString(-2085462812);
		this.copyButton.Padding = new Padding(0, 0, 0, 4);
		this.copyButton.Click += new EventHandler(this.NewButton_Click);
		// 
		// newButton
		// 
		this.newButton.Alignment = ToolStripItemAlignment.Right;
		this.newButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
		resources.ApplyResources(this.newButton, ResourceStrings.GetString(-2085463250));
		this.newButton.Margin = new Padding(0);
		this.newButton.Name = ResourceStrings.GetString(-2085463250);
		this.newButton.Padding = new Padding(0, 0, 0, 4);
		this.newButton.Click += new EventHandler(this.NewButton_Click);
		// 
		// favoriteSeparator
		// 
		this.favoriteSeparator.Alignment = ToolStripItemAlignment.Right;
		this.favoriteSeparator.Name = ResourceStrings.GetString(-2085457116);
		resources.ApplyResources(this.favoriteSeparator, ResourceStrings.GetString(-2085457116));
		// 
		// unfavoriteToolStripButton
		// 
		this.unfavoriteToolStripButton.Alignment = ToolStripItemAlignment.Right;
		this.unfavoriteToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
		resources.ApplyResources(this.unfavoriteToolStripButton, ResourceStrings.GetString(-2085457132));
		this.unfavoriteToolStripButton.Margin = new Padding(0);
		this.unfavoriteToolStripButton.Name = ResourceStrings.GetString(-2085457132);
		this.unfavoriteToolStripButton.Padding = new Padding(0, 0, 0, 4);
		this.unfavoriteToolStripButton.Click += new EventHandler(this.FavoriteToolStripButton_Click);
		// 
		// favoriteToolStripButton
		// 
		this.favoriteToolStripButton.Alignment = ToolStripItemAlignment.Right;
		this.favoriteToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
		resources.ApplyResources(this.favoriteToolStripButton, ResourceStrings.GetString(-2085456904));
		this.favoriteToolStripButton.Margin = new Padding(0);
		this.favoriteToolStripButton.Name = ResourceStrings.GetString(-2085456904);
		this.favoriteToolStripButton.Padding = new Padding(0, 0, 0, 4);
		this.favoriteToolStripButton.Click += new EventHandler(this.FavoriteToolStripButton_Click);
		// 
		// QuickTextForm
		// 
		resources.ApplyResources(this, ResourceStrings.GetString(-2085464289));
		this.AutoScaleMode = AutoScaleMode.Font;
		this.CancelButton = this.exitButton;
		this.Controls.Add(this.splitContainer);
		this.Controls.Add(this.helpButton);
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.saveButton);
		this.Controls.Add(this.exitButton);
		this.Controls.Add(this.mainToolStrip);
		this.MinimizeBox = false;
		this.Name = ResourceStrings.GetString(-2085456914);
		this.ShowInTaskbar = false;
		this.SizeGripStyle = SizeGripStyle.Show;
		this.splitContainer.Panel1.ResumeLayout(false);
		this.splitContainer.Panel2.ResumeLayout(false);
		this.splitContainer.Panel2.PerformLayout();
		this.splitContainer.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.itemsDataGridView).EndInit();
		this.hotkeyPanel.ResumeLayout(false);
		this.hotkeyPanel.PerformLayout();
		this.hotkeyToolStrip.ResumeLayout(false);
		this.hotkeyToolStrip.PerformLayout();
		this.textToolStrip.ResumeLayout(false);
		this.textToolStrip.PerformLayout();
		this.mainToolStrip.ResumeLayout(false);
		this.mainToolStrip.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
