/*
 * Two modal dialogs for picking Outlook categories and editing a folder list. For
 * CategoryPickerForm, call LoadCategories before showing the dialog. It merges the store's
 * categories with the names passed in, sorts them and fills the grid with one check box row per
 * name. The toolbar buttons and the grid's keys then change the check boxes, and
 * GetCheckedCategories reads the checked rows back after the dialog closes. The color column holds
 * numeric indexes, which OnCellFormatting turns into swatch bitmaps cached in a static array
 * shared by every instance. FolderListForm hands a string array to a FolderListControl and reads
 * it back through SetFolders and GetFolders.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TordeLor.Component.Outlook.Native;
using TordeLor.Controls.WinForms;
using TordeLor.Controls.WinForms.Common;

/// <summary>
/// Provides a mechanism for the user to add Categories to an Outlook item.
/// </summary>
internal sealed class CategoryPickerForm : Form
{
	private IContainer components;
	private DataGridView dataGrid;
	private TabbableToolStrip toolStrip;
	private ToolStripButton buttonCreateNewCategory;
	private ToolStripButton buttonCheck;
	private ToolStripButton buttonUncheck;
	private DataGridViewCheckBoxColumn nameColumn;
	private DataGridViewImageColumn colorColumn;
	private DataGridViewTextBoxColumn categoryColumn;
	private ToolStripLabel toolStripLabel1;
	private Button buttonOK;
	private Button buttonCancel;

	/// <summary>
	/// Constructs a new instance of the <see cref="CategoryPickerForm" /> class.
	/// </summary>
	public CategoryPickerForm()
	{
		OutlookDisplayHelper.ApplyCulture(this, null);
		this.InitializeComponent();

		// The buttons exist only after InitializeComponent, so their images are assigned here
		// rather than before it.
		this.buttonCheck.Image = Images.ImageCheck16;
		this.buttonUncheck.Image = Images.ImageUncheck16;
		this.buttonCreateNewCategory.Image = Images.ImageNew16;
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if(disposing)
		{
			if(this.components != null)
			{
				this.components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	#region Visual Studio generated code

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CategoryPickerForm));
		this.dataGrid = new System.Windows.Forms.DataGridView();
		this.nameColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
		this.colorColumn = new System.Windows.Forms.DataGridViewImageColumn();
		this.categoryColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
		this.toolStrip = new TordeLor.Controls.WinForms.TabbableToolStrip();
		this.buttonUncheck = new System.Windows.Forms.ToolStripButton();
		this.buttonCheck = new System.Windows.Forms.ToolStripButton();
		this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
		this.buttonCreateNewCategory = new System.Windows.Forms.ToolStripButton();
		this.buttonOK = new System.Windows.Forms.Button();
		this.buttonCancel = new System.Windows.Forms.Button();
		((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
		this.toolStrip.SuspendLayout();
		this.SuspendLayout();
		// 
		// dataGrid
		// 
		resources.ApplyResources(this.dataGrid, "dataGrid");
		this.dataGrid.AllowUserToAddRows = false;
		this.dataGrid.AllowUserToDeleteRows = false;
		this.dataGrid.AllowUserToResizeColumns = false;
		this.dataGrid.AllowUserToResizeRows = false;
		this.dataGrid.BackgroundColor = System.Drawing.SystemColors.Window;
		this.dataGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.dataGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
		this.dataGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
		this.dataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
		this.dataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
        this.nameColumn,
        this.colorColumn,
        this.categoryColumn});
		this.dataGrid.Name = "dataGrid";
		this.dataGrid.RowHeadersVisible = false;
		this.dataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
		this.dataGrid.StandardTab = true;
		this.dataGrid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.OnCellFormatting);
		this.dataGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnGridKeyDown);
		// 
		// nameColumn
		// 
		resources.ApplyResources(this.nameColumn, "nameColumn");
		this.nameColumn.Name = "nameColumn";
		// 
		// colorColumn
		// 
		this.colorColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
		resources.ApplyResources(this.colorColumn, "colorColumn");
		this.colorColumn.Name = "colorColumn";
		this.colorColumn.ReadOnly = true;
		// 
		// categoryColumn
		// 
		this.categoryColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
		resources.ApplyResources(this.categoryColumn, "categoryColumn");
		this.categoryColumn.Name = "categoryColumn";
		this.categoryColumn.ReadOnly = true;
		// 
		// toolStrip
		// 
		resources.ApplyResources(this.toolStrip, "toolStrip");
		this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
		this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.buttonUncheck,
        this.buttonCheck,
        this.toolStripLabel1,
        this.buttonCreateNewCategory});
		this.toolStrip.Name = "toolStrip";
		// 
		// buttonUncheck
		// 
		resources.ApplyResources(this.buttonUncheck, "buttonUncheck");
		this.buttonUncheck.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
		this.buttonUncheck.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		this.buttonUncheck.Margin = new System.Windows.Forms.Padding(0);
		this.buttonUncheck.Name = "buttonUncheck";
		this.buttonUncheck.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
		this.buttonUncheck.Click += new System.EventHandler(this.OnUncheck);
		// 
		// buttonCheck
		// 
		resources.ApplyResources(this.buttonCheck, "buttonCheck");
		this.buttonCheck.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
		this.buttonCheck.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		this.buttonCheck.Margin = new System.Windows.Forms.Padding(0);
		this.buttonCheck.Name = "buttonCheck";
		this.buttonCheck.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
		this.buttonCheck.Click += new System.EventHandler(this.OnCheck);
		// 
		// toolStripLabel1
		// 
		resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
		this.toolStripLabel1.Margin = new System.Windows.Forms.Padding(0);
		this.toolStripLabel1.Name = "toolStripLabel1";
		this.toolStripLabel1.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
		this.toolStripLabel1.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
		// 
		// buttonCreateNewCategory
		// 
		resources.ApplyResources(this.buttonCreateNewCategory, "buttonCreateNewCategory");
		this.buttonCreateNewCategory.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
		this.buttonCreateNewCategory.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		this.buttonCreateNewCategory.Margin = new System.Windows.Forms.Padding(0);
		this.buttonCreateNewCategory.Name = "buttonCreateNewCategory";
		this.buttonCreateNewCategory.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
		this.buttonCreateNewCategory.Click += new System.EventHandler(this.OnCreateNewCategory);
		// 
		// buttonOK
		// 
		resources.ApplyResources(this.buttonOK, "buttonOK");
		this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.buttonOK.Name = "buttonOK";
		this.buttonOK.UseVisualStyleBackColor = true;
		// 
		// buttonCancel
		// 
		resources.ApplyResources(this.buttonCancel, "buttonCancel");
		this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.buttonCancel.Name = "buttonCancel";
		this.buttonCancel.UseVisualStyleBackColor = true;
		// 
		// CategoryPickerForm
		// 
		this.AcceptButton = this.buttonOK;
		resources.ApplyResources(this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.buttonCancel;
		this.Controls.Add(this.buttonOK);
		this.Controls.Add(this.buttonCancel);
		this.Controls.Add(this.dataGrid);
		this.Controls.Add(this.toolStrip);
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "CategoryForm";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
		((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
		this.toolStrip.ResumeLayout(false);
		this.toolStrip.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();

	}

	#endregion

	#region Collections

	/// <summary> 
	/// Array of colors. 
	/// </summary> 
	private static readonly Color[] Colors = new Color[]
   {
	   Color.FromArgb(255, 255, 255), // None
	   Color.FromArgb(228, 99, 106), // Red
	   Color.FromArgb(244, 148, 84), // Orange
	   Color.FromArgb(255, 202, 76), // Peach
	   Color.FromArgb(255, 254, 61), // Yellow
	   Color.FromArgb(131, 209, 122), // Green
	   Color.FromArgb(123, 210, 181), // Teal
	   Color.FromArgb(176, 193, 138), // Olive
	   Color.FromArgb(114, 155, 217), // Blue
	   Color.FromArgb(146, 120, 209), // Purple
	   Color.FromArgb(195, 130, 162), // Maroon
	   Color.FromArgb(196, 204, 221), // Steel
	   Color.FromArgb(75, 89, 120), // DarkSteel
	   Color.FromArgb(168, 168, 168), // Gray
	   Color.FromArgb(82, 82, 82), // DarkGray
	   Color.FromArgb(0, 0, 0), // Black
	   Color.FromArgb(171, 29, 36), // DarkRed
	   Color.FromArgb(177, 79, 13), // DarkOrange
	   Color.FromArgb(171, 123, 5), // DarkPeach
	   Color.FromArgb(153, 148, 0), // DarkYellow
	   Color.FromArgb(53, 121, 43), // DarkGreen
	   Color.FromArgb(46, 125, 100), // DarkTeal
	   Color.FromArgb(95, 108, 58), // DarkOlive
	   Color.FromArgb(42, 81, 145), // DarkBlue
	   Color.FromArgb(80, 50, 143), // DarkPurple
	   Color.FromArgb(130, 55, 95), // DarkMaroon
   };

	/// <summary>
	/// Bitmaps for the colors.
	/// </summary>
	private static readonly Bitmap[] Bitmaps = new Bitmap[Colors.Length];

	#endregion

	/// <summary>
	/// Trimmed names that were checked when LoadCategories was called; they decide the initial
	/// state of each check box.
	/// </summary>
	private readonly List<string> selectedItems = new List<string>();
	/// <summary>
	/// Every name listed in the grid, used for duplicate checks; OnCreateNewCategory appends to it
	/// without sorting again.
	/// </summary>
	private readonly List<string> visibleItems = new List<string>();
	/// <summary>
	/// Raw store color per category name, holding only colors of zero or more; the grid stores this
	/// value plus one.
	/// </summary>
	private readonly Dictionary<string, int> itemToColorIndex = new Dictionary<string, int>();
	private IOutlookLogon logon;

	/// <summary>
	/// Fills the category list from the logon and checks the given categories.
	/// </summary>
	public void LoadCategories(IOutlookLogon logon, string categories)
	{
		this.logon = logon;

		// All state is rebuilt from scratch, so LoadCategories can be called again on the same
		// form.
		this.selectedItems.Clear();
		if(!string.IsNullOrEmpty(categories))
		{
			// If the separator were ';', the input " Red ; ;Blue" would give "Red" and "Blue",
			// because the blank entry trims to empty and is skipped.
			string[] items = categories.Split(new[] { CategoryListControl.Separator }, StringSplitOptions.RemoveEmptyEntries);
			foreach(string item in items)
			{
				string trimmedItem = item.Trim();
				if(!string.IsNullOrEmpty(trimmedItem))
					this.selectedItems.Add(trimmedItem);
			}
		}

		this.itemToColorIndex.Clear();
		this.visibleItems.Clear();

		if(this.logon != null)
		{
			// first get all available categories
			IList<IOutlookCategory> standardCategories;
			// Versions newer than Outlook2003 read the categories of the default storage through
			// the folder loader; older versions use the logon's own list.
			if(logon.Version > OutlookVersion.Outlook2003)
			{
				IOutlookFolderLoader loader = logon.FolderLoader;
				IOutlookStorageInfo defaultStorage = loader.DefaultStorage;
				standardCategories = loader.GetStorageCategories(defaultStorage);
			}
			else
			{
				standardCategories = logon.Categories;
			}
			foreach(IOutlookCategory category in standardCategories)
			{
				this.visibleItems.Add(category.Name);
				// A negative color gets no map entry, so its cell stays empty and OnCellFormatting
				// draws swatch 0.
				if(category.Color >= 0)
					this.itemToColorIndex[category.Name] = category.Color;
			}
		}

		// also add all missing custom categories
		foreach(string categoryName in this.selectedItems)
		{
			// Checked names the store doesn't know are still listed so they aren't lost. The match
			// is case-sensitive, so "red" and "Red" would both appear.
			if(!this.visibleItems.Contains(categoryName))
				this.visibleItems.Add(categoryName);
		}

		this.visibleItems.Sort(StringComparer.InvariantCulture);

		// and add them to the dataGrid control
		this.dataGrid.Rows.Clear();
		foreach(string item in this.visibleItems)
		{
			// Empty names are never given a row, which keeps GetCheckedCategories' string casts on
			// real text.
			if(!string.IsNullOrEmpty(item))
			{
				DataGridViewRow newRow = this.dataGrid.Rows[this.dataGrid.Rows.Add()];
				newRow.Cells[this.nameColumn.Index].Value = this.selectedItems.Contains(item);
				newRow.Cells[this.categoryColumn.Index].Value = item;
				int value;
				// Colors index 0 is the no-color swatch, hence the offset: a store color of 0 is
				// stored as 1 and drawn with Colors[1].
				if(this.itemToColorIndex.TryGetValue(item, out value))
					newRow.Cells[this.colorColumn.Index].Value = value + 1;
			}
		}
	}

	private void OnCreateNewCategory(object sender, EventArgs e)
	{
		EditValueForm dialog = new EditValueForm();
		dialog.Text = Resources2.TextResource21;
		if(dialog.ShowDialog(this) == DialogResult.OK)
		{
			string item = dialog.Value;
			// An existing name, compared case-sensitively, only gets its check box set; no second
			// row is added.
			if(this.visibleItems.Contains(item))
			{
				this.SelectItem(item);
			}
			else
			{
				// The new row goes at the end, unsorted and checked, with no color value, so it
				// shows swatch 0.
				DataGridViewRow newRow = this.dataGrid.Rows[this.dataGrid.Rows.Add()];
				newRow.Cells[this.nameColumn.Index].Value = true;
				newRow.Cells[this.categoryColumn.Index].Value = item;
				this.visibleItems.Add(item);

				// Clearing every other selection makes the new row the only target of the check
				// and uncheck buttons.
				foreach(DataGridViewRow row in this.dataGrid.Rows)
					row.Selected = false;
				newRow.Selected = true;
			}
		}
		dialog.Dispose();
	}

	/// <summary>
	/// Sets the check box on every row whose category text equals value; the row selection is left
	/// unchanged.
	/// </summary>
	private void SelectItem(string value)
	{
		foreach(DataGridViewRow row in this.dataGrid.Rows)
		{
			DataGridViewCell valueCell = row.Cells[this.categoryColumn.Index];
			if((string)valueCell.Value == value)
			{
				row.Cells[this.nameColumn.Index].Value = true;
			}
		}
	}

	/// <summary>
	/// Sets show as the check state on every selected row, so one click covers a multi-row
	/// selection.
	/// </summary>
	private void CheckSelectedRows(bool show)
	{
		foreach(DataGridViewRow row in this.dataGrid.SelectedRows)
		{
			row.Cells[this.nameColumn.Index].Value = show;
		}
	}

	private void OnUncheck(object sender, EventArgs e)
	{
		this.CheckSelectedRows(false);
	}

	private void OnCheck(object sender, EventArgs e)
	{
		this.CheckSelectedRows(true);
	}

	private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
	{
		if(e.RowIndex >= 0 && e.ColumnIndex == this.colorColumn.Index)
		{
			// A missing or non-int value, or an index outside Colors, falls back to swatch 0.
			int i = 0;
			if(e.Value is int)
				i = (int) e.Value;
			if(i < 0 || i >= CategoryPickerForm.Colors.Length)
				i = 0;
			// Bitmaps are created on first use and kept for the life of the process.
			if(CategoryPickerForm.Bitmaps[i] == null)
			{
				CategoryPickerForm.Bitmaps[i] = new Bitmap(16, 16);
				SolidBrush brush = new SolidBrush(CategoryPickerForm.Colors[i]);
				using(Graphics flagGraphics = Graphics.FromImage(CategoryPickerForm.Bitmaps[i]))
				{
					flagGraphics.FillRectangle(brush, 0, 0, 16, 16);
					// A rectangle of width 15 outlines 16 pixels, so the border fills the edge of
					// the 16×16 image exactly.
					flagGraphics.DrawRectangle(Pens.Black, 0, 0, 15, 15);
				}
			}
			e.Value = CategoryPickerForm.Bitmaps[i];
			e.FormattingApplied = true;
		}
	}

	private void OnGridKeyDown(object sender, KeyEventArgs e)
	{
		if(e.KeyCode == Keys.Return)
		{
			// Marking the key handled stops the grid's own Enter and Space handling. OK then
			// closes the dialog through its DialogResult.
			e.Handled = true;
			this.buttonOK.PerformClick();
		}
		else if(e.KeyCode == Keys.Insert)
		{
			e.Handled = true;
			this.buttonCreateNewCategory.PerformClick();
		}
		else if(e.KeyCode == Keys.Space)
		{
			e.Handled = true;
			// if any selected row is unchecked, check all selected rows; otherwise uncheck them.
			foreach(DataGridViewRow row in this.dataGrid.SelectedRows)
			{
				DataGridViewCell checkedCell = row.Cells[this.nameColumn.Index];
				// Every row is created with a bool in this cell. With selected rows checked and
				// unchecked, Space checks both; with both checked, it unchecks both.
				if(!(bool) checkedCell.Value)
				{
					this.buttonCheck.PerformClick();
					return;
				}
			}
			this.buttonUncheck.PerformClick();
		}
	}

	/// <summary>
	/// Gets the currently selected Categories as a semicolon delimited string.
	/// </summary>
	public string GetCheckedCategories()
	{
		// Checked names are joined in grid order with ';' (not CategoryListControl.Separator).
		// With Blue checked, Green unchecked and Red checked, the result is "Blue;Red"; with
		// nothing checked it is empty.
		string returnValue = string.Empty;

		for(int i = 0; i < this.dataGrid.Rows.Count; i++)
		{
			DataGridViewRow row = this.dataGrid.Rows[i];
			bool isVisible = (bool) row.Cells[this.nameColumn.Index].Value;
			if(isVisible)
			{
				string value = (string) row.Cells[this.categoryColumn.Index].Value;
#pragma warning disable SG0005
				value = value.Trim();
#pragma warning restore SG0005
				if(!string.IsNullOrEmpty(value))
				{
					// Adding the separator only after the first name avoids a leading ';'.
					if(returnValue != string.Empty)
						returnValue += ';';
					returnValue += value;
				}
			}
		}

		return returnValue;
	}

	/// <summary>
	/// Gets the text of the toolbar label.
	/// </summary>
	public string GetLabelText()
	{
		return this.toolStripLabel1.Text;
	}

	/// <summary>
	/// Sets the text of the toolbar label.
	/// </summary>
	public void SetLabelText(string categories)
	{
		this.toolStripLabel1.Text = categories;
	}
}

/// <summary>
/// Provides a mechanism for users to edit a list of folders.
/// </summary>
internal sealed class FolderListForm : Form
{
	private IContainer components;
	private FolderListControl folderControl;
	private Button okButton;
	private Button cancelButton;

	public FolderListForm()
	{
		this.InitializeComponent();
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if(disposing)
		{
			if(this.components != null)
			{
				this.components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	#region Visual Studio generated code

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderListForm));
		this.folderControl = new TordeLor.Controls.WinForms.FolderListControl();
		this.cancelButton = new System.Windows.Forms.Button();
		this.okButton = new System.Windows.Forms.Button();
		this.SuspendLayout();
		// 
		// folderControl
		// 
		resources.ApplyResources(this.folderControl, "folderControl");
		this.folderControl.AllowRename = false;
		this.folderControl.Name = "folderControl";
		// 
		// cancelButton
		// 
		resources.ApplyResources(this.cancelButton, "cancelButton");
		this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.UseVisualStyleBackColor = true;
		// 
		// okButton
		// 
		resources.ApplyResources(this.okButton, "okButton");
		this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.okButton.Name = "okButton";
		this.okButton.UseVisualStyleBackColor = true;
		// 
		// FolderListForm
		// 
		resources.ApplyResources(this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.cancelButton;
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.cancelButton);
		this.Controls.Add(this.folderControl);
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "FieldForm";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.ResumeLayout(false);

	}

	#endregion

	/// <summary>
	/// Gets the folders in the list.
	/// </summary>
	public string[] GetFolders()
	{
		return this.folderControl.Items;
	}

	/// <summary>
	/// Fills the list with the given folders.
	/// </summary>
	public void SetFolders(string[] fields)
	{
		// The control is filled with the given array; null is passed as the second argument.
		this.folderControl.Initialize(fields, null);
	}

}
