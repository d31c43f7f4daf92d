/*
 * A dialog that lets the user pick, order and flag the folders of a priority list. The caller sets
 * CheckedItems and Description before showing it. OnLoad then fills a grid with one row per
 * checked, non-root item, and each row's Tag holds its IRJCheckItem. The user can reorder rows,
 * remove them, add more through EditFolderPriorityForm, and switch each item between SimpleCheck
 * and CompleteCheck. Reading CheckedItems afterwards returns the row tags in grid order. After
 * every change RefreshButtonStatus recomputes which toolbar buttons are enabled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Controls.WinForms;
using TordeLor.Engine.Component.Outlook;
using Resources = TordeLor.Component.Outlook.Controls.WinForms.Properties.Resources;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
	/// <summary>
	///     Provides UI to select and order priority folders.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public class SelectFoldersPriorityForm : Form
	{
		/// <summary>
		/// Passed on to EditFolderPriorityForm when the user adds folders.
		/// </summary>
		private readonly ComCleaner cleaner;
		/// <summary>
		/// Indexed by the numeric folder type to pick the row's folder icon.
		/// </summary>
		private readonly ImageList folderColorImages;
		/// <summary>
		/// Index 0 holds the no-subfolders image and index 1 the subfolders image. The check column
		/// shows index 1 exactly when an item is CompleteCheck.
		/// </summary>
		private readonly ImageList subfolderColorImages;
		/// <summary>
		/// Holds the list given to the CheckedItems setter. It is read only by
		/// DataBindSelectedFolder during OnLoad.
		/// </summary>
		private IList<IRJCheckItem> valuesInternal;
		private string description;
		private System.ComponentModel.IContainer components;
		private TabbableToolStrip toolStrip;
		private ToolStripLabel messageLabel;
		private ToolStripButton removeButton;
		private ToolStripSeparator separator;
		private ToolStripButton moveDownButton;
		private ToolStripButton moveUpButton;
		private DataGridView dataGridView;
		private Button okButton;
		private Button cancelButton;
		private ToolStripButton addButton;
		private DataGridViewImageColumn checkColumn;
		private DataGridViewImageColumn imageColumn;
		private DataGridViewTextBoxColumn folderColumn;
		private DataGridViewTextBoxColumn fillColumn;

		/// <summary>
		///     The default contructor that accepts a ComCleaner instance as a parameter.
		/// </summary>
		/// <param name="cleaner">An instance of ComCleaner class.</param>
		public SelectFoldersPriorityForm(ComCleaner cleaner)
		{
			// Called before InitializeComponent, so whatever it sets is already in place when the
			// designer code applies its resources.
			OutlookDisplayHelper.ApplyCulture(this, null);
			InitializeComponent();

			this.cleaner = cleaner;

			moveUpButton.Image = TordeLor.Common.Utilities.GetDpiImage(TordeLor.Controls.WinForms.Images.ImageUp16);
			moveDownButton.Image = TordeLor.Common.Utilities.GetDpiImage(TordeLor.Controls.WinForms.Images.ImageDown16);
			addButton.Image = TordeLor.Common.Utilities.GetDpiImage(TordeLor.Controls.WinForms.Images.ImageNew16);
			removeButton.Image = TordeLor.Common.Utilities.GetDpiImage(TordeLor.Controls.WinForms.Images.ImageDelete16);

			folderColorImages = FolderImages.GetFolderColorImages();
			// Built and owned by this form, which is why Dispose releases it. The order of the two
			// images added below fixes the meaning of indices 0 and 1.
			subfolderColorImages = new ImageList
			{
				ColorDepth = ColorDepth.Depth32Bit,
				TransparentColor = System.Drawing.Color.Transparent,
				ImageSize = new System.Drawing.Size(16, 16)
			};
			subfolderColorImages.Images.AddRange(new[]
			{
				TordeLor.Controls.WinForms.Images.ImageNoSubfolders16,
				TordeLor.Controls.WinForms.Images.ImageSubfolders16
			});
		}

		/// <summary>
		///     Gets or sets description.
		/// </summary>
		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		/// <summary>
		///     Gets or sets checked items list.
		/// </summary>
		public IList<IRJCheckItem> CheckedItems
		{
			// Builds a new list from the rows in display order and writes each row's position into
			// its item's Index. If the user moved the third row to the top, that item comes back
			// first with Index 0. Removed rows are absent from the result, and added rows are
			// included.
			get
			{
				//update the result
				List<IRJCheckItem> completedList = new List<IRJCheckItem>();
				for (int i = 0; i < dataGridView.Rows.Count; i++)
				{
					IRJCheckItem temp = (IRJCheckItem) dataGridView.Rows[i].Tag;
					temp.Index = i;
					completedList.Add(temp);
				}
				return completedList;
			}
			// Only stores the list, because the grid is filled in OnLoad. Setting it after the
			// form has loaded does not change the rows.
			set { valuesInternal = value; }
		}

		/// <summary>
		///     Handles the Load event of the form.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// When the description is null or empty, the label keeps the text it got from
			// resources.
			if (!string.IsNullOrEmpty(Description))
			{
				messageLabel.Text = Description;
			}
			// Rows are bound first so that the button states computed next reflect the filled
			// grid.
			DataBindSelectedFolder();
			RefreshButtonStatus();
		}

		private void SetFolderRow(DataGridViewRow row, IRJCheckItem checkItem)
		{
			// Negative folder types fall back to image 0. Any other value is used directly as the
			// index into folderColorImages.
			int folderType = checkItem.FolderType > 0 ? (int) checkItem.FolderType : 0;

			row.Tag = checkItem;
			row.Cells[checkColumn.Index].Value = subfolderColorImages.Images[checkItem.CheckState == OutlookCheckState.CompleteCheck ? 1 : 0];
			row.Cells[imageColumn.Index].Value = folderColorImages.Images[folderType];
			row.Cells[folderColumn.Index].Value = checkItem.FolderType == OutlookFolderType.Root
				? Resources.LocRoot()
				: checkItem.GetFullName(false);
		}

		/// <summary>
		///     Add the folder items to grid.
		/// </summary>
		private void DataBindSelectedFolder()
		{
			if (valuesInternal != null)
			{
				//add the selected folders to grid
				for (int i = 0; i < valuesInternal.Count; i++)
				{
					IRJCheckItem checkItem = valuesInternal[i];
					// Index is set to the position in the input list, including items skipped
					// below, so it can have gaps. For input [unchecked A, checked B], B sits in
					// grid row 0 with Index 1 until CheckedItems renumbers it.
					checkItem.Index = i;
					// Only SimpleCheck and CompleteCheck items become rows. Every other state, and
					// the root folder, is left out.
					if (checkItem.CheckState == OutlookCheckState.SimpleCheck || checkItem.CheckState == OutlookCheckState.CompleteCheck)
					{
						if (checkItem.FolderType != OutlookFolderType.Root)
						{
							DataGridViewRow row = dataGridView.Rows[dataGridView.Rows.Add()];
							SetFolderRow(row, checkItem);
						}
					}
				}
			}
		}

		private void RefreshButtonStatus()
		{
			DataGridViewSelectedRowCollection selectedFolderCollection = dataGridView.SelectedRows;
			// The selected-row collection need not follow grid order, so a copy is sorted by row
			// index to find the topmost and bottommost selections.
			if (selectedFolderCollection.Count > 0)
			{
				List<DataGridViewRow> selectedRows = new List<DataGridViewRow>();
				foreach (DataGridViewRow item in selectedFolderCollection)
				{
					selectedRows.Add(item);
				}
				selectedRows.Sort((e1, e2) => e1.Index.CompareTo(e2.Index));
				removeButton.Enabled = true;
				// With 5 rows and rows 1 and 4 selected, Up is enabled because 1 > 0. Down is
				// disabled because 4 is the last index.
				moveUpButton.Enabled = selectedRows[0].Index > 0;
				moveDownButton.Enabled = selectedRows[selectedRows.Count - 1].Index < dataGridView.Rows.Count - 1;
			}
			else
			{
				moveUpButton.Enabled = moveDownButton.Enabled = removeButton.Enabled = false;
			}
		}

		/// <summary>
		///     Refresh the DataGridView’s result.
		/// </summary>
		/// <param name="pages">Result list.</param>
		private void DataBindResult(IList<IRJCheckItem> pages)
		{
			//if user select clear from picker
			if (pages == null)
			{
				// A null result from the picker empties the whole grid.
				dataGridView.Rows.Clear();
				return;
			}

			// Maps each existing row's full name to its row. If two rows share a name, the later
			// one wins.
			Dictionary<string, DataGridViewRow> ht = new Dictionary<string, DataGridViewRow>();
			for (int i = 0; i < dataGridView.Rows.Count; i++)
			{
				DataGridViewRow row = dataGridView.Rows[i];
				IRJCheckItem checkItem = (IRJCheckItem) row.Tag;
				checkItem.Index = i;
				ht[checkItem.GetFullName(true)] = row;
			}

			foreach (IRJCheckItem folder in pages)
			{
				if (folder.FolderType != OutlookFolderType.Root)
				{
					string key = folder.GetFullName(true);
					DataGridViewRow row;
					// A folder already shown keeps its row position and takes the returned item as
					// its new tag. The key is removed so a duplicate in pages gets its own row.
					// New folders are appended at the bottom, and existing rows missing from pages
					// are kept.
					if (ht.TryGetValue(key, out row))
					{
						SetFolderRow(row, folder);
						ht.Remove(key);
					}
					else
					{
						row = dataGridView.Rows[dataGridView.Rows.Add()];
						SetFolderRow(row, folder);
					}
				}
			}
		}

		private void MoveSelectedRows(bool moveUp)
		{
			DataGridViewRowCollection rows = dataGridView.Rows;
			// Moving up walks from row 1 downwards and swaps each selected row with the one above.
			// Moving down walks from the second-to-last row upwards and swaps with the one below.
			// Walking in the direction of travel shifts a block as a unit: with rows 1 and 2
			// selected and moving up, row 1 swaps with 0, then row 2 swaps with 1, leaving rows 0
			// and 1 selected.
			int start = (moveUp) ? 1 : (rows.Count - 2);
			int end = (moveUp) ? rows.Count : -1;
			int inc = (moveUp) ? 1 : -1;

			for (int i = start; i != end; i += inc)
			{
				DataGridViewRow dataRow = rows[i];
				if (dataRow.Selected)
				{
					DataGridViewRow insertIndexRow = rows[i - inc];
					// Row contents are swapped rather than the rows themselves. Only cells 0 to 2
					// (check, image, folder) are exchanged, which relies on the column order set
					// in InitializeComponent; the empty fill column is left alone.
					for (int j = 0; j < 3; j++)
					{
						object save = dataRow.Cells[j].Value;
						dataRow.Cells[j].Value = insertIndexRow.Cells[j].Value;
						insertIndexRow.Cells[j].Value = save;
					}
					object tagSave = dataRow.Tag;
					dataRow.Tag = insertIndexRow.Tag;
					insertIndexRow.Tag = tagSave;
					bool selectSave = dataRow.Selected;
					dataRow.Selected = insertIndexRow.Selected;
					insertIndexRow.Selected = selectSave;
				}
			}

			// Assigning CurrentCell can reset the selection. The selected flags are therefore
			// saved first and reapplied afterwards, which moves the current cell to the first
			// selected row while keeping a multi-row selection.
			if (dataGridView.SelectedRows.Count > 0)
			{
				//workaround to set current selection
				bool[] selected = new bool[rows.Count];
				for (int i = 0; i < rows.Count; i++)
				{
					selected[i] = rows[i].Selected;
				}
				dataGridView.CurrentCell = dataGridView.SelectedRows[0].Cells[0];
				for (int i = 0; i < rows.Count; i++)
				{
					rows[i].Selected = selected[i];
				}
			}
		}

		/// <summary>
		///     Move selected folder up.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void OnMoveUp(object sender, EventArgs e)
		{
			MoveSelectedRows(true);
			RefreshButtonStatus();
		}

		/// <summary>
		///     Move selected folder down.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void OnMoveDown(object sender, EventArgs e)
		{
			MoveSelectedRows(false);
			RefreshButtonStatus();
		}

		/// <summary>
		///     Add a folder.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void OnAddFolder(object sender, EventArgs e)
		{
			// The grid changes only when the picker closes with OK.
			using (EditFolderPriorityForm dialog = new EditFolderPriorityForm(cleaner, false, false))
			{
				dialog.SetList(true);
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					DataBindResult(dialog.GetSelectedFolders());
					RefreshButtonStatus();
				}
			}
		}

		/// <summary>
		///     Remove selected folder from the list.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void OnRemoveClick(object sender, EventArgs e)
		{
			DataGridViewSelectedRowCollection selFolderCollection = dataGridView.SelectedRows;
			// Removes from the end of the selection so the indices still to be visited stay valid
			// while rows disappear.
			for (int i = selFolderCollection.Count - 1; i >= 0; i--)
			{
				dataGridView.Rows.Remove(selFolderCollection[i]);
			}
			RefreshButtonStatus();
		}

		/// <summary>
		///     Handles the KeyDown event of datagridview.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void OnDataGridViewKeyDown(object sender, KeyEventArgs e)
		{
			//determine key
			switch (e.KeyData)
			{
				//space key
				case Keys.Space:
					{
						// Marking the key handled stops the grid's own Space handling. If any
						// selected row is CompleteCheck, all selected rows become SimpleCheck;
						// otherwise they all become CompleteCheck.
						e.Handled = true;
						//uncheck all if any selected folder is checked
						foreach (DataGridViewRow item in dataGridView.SelectedRows)
						{
							IRJCheckItem checkItem = (IRJCheckItem) item.Tag;
							if (checkItem != null && checkItem.CheckState == OutlookCheckState.CompleteCheck)
							{
								SetSelectedRowsCheckState(false);
								return;
							}
						}

						SetSelectedRowsCheckState(true);
						return;
					}
				case Keys.Down | Keys.Control:
					{
						// Routed through the toolbar buttons so the keyboard goes through the same
						// handlers, and the same button states, as the mouse.
						moveDownButton.PerformClick();
						return;
					}
				case Keys.Up | Keys.Control:
					{
						moveUpButton.PerformClick();
						return;
					}
				case Keys.Delete:
					{
						removeButton.PerformClick();
						return;
					}
			}
		}

		/// <summary>
		///     Format tooltip text.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void OnDataGridViewCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			// The folder cell's tooltip repeats its full text, which may be cut off in the column.
			if (e.ColumnIndex == folderColumn.Index)
			{
				DataGridViewCell cell = dataGridView.Rows[e.RowIndex].Cells[folderColumn.Index];
				if (cell.Value != null)
				{
					cell.ToolTipText = cell.Value.ToString();
				}
			}
			else if (e.ColumnIndex == checkColumn.Index)
			{
				DataGridViewRow row = dataGridView.Rows[e.RowIndex];
				DataGridViewCell cell = row.Cells[checkColumn.Index];
				IRJCheckItem folder = (IRJCheckItem) row.Tag;
				if (folder != null)
				{
					// The check column's tooltip describes what clicking will do to the current
					// state.
					cell.ToolTipText = (folder.CheckState == OutlookCheckState.CompleteCheck)
						? Resources.LocTipRemoveFolderFromPriorityList()
						: Resources.LocTipAddFolderToPriorityList();
				}
			}
		}

		/// <summary>
		///     Handles the CellDoubleClick event of the dataGridView.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void OnDataGridViewCellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// Only the folder and fill columns toggle on double-click. The check column already
			// toggles on each single click through CellClick.
			if (e.ColumnIndex > imageColumn.Index)
			{
				ChangeCheckStateAt(e.RowIndex);
			}
		}

		/// <summary>
		///     Handles the CellClick event of the dataGridView.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void OnDataGridViewCellClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex == checkColumn.Index)
			{
				ChangeCheckStateAt(e.RowIndex);
			}
		}

		/// <summary>
		///     Change the checked state of item at the specified row.
		/// </summary>
		/// <param name="rowIndex">Target row index.</param>
		private void ChangeCheckStateAt(int rowIndex)
		{
			DataGridViewRow row = dataGridView.Rows[rowIndex];
			// Unselected rows are not changed.
			if (row.Selected)
			{
				IRJCheckItem checkItem = (IRJCheckItem) row.Tag;
				if (checkItem != null)
				{
					//change checked state
					checkItem.CheckState = (checkItem.CheckState == OutlookCheckState.SimpleCheck)
						? OutlookCheckState.CompleteCheck
						: OutlookCheckState.SimpleCheck;
					row.Cells[checkColumn.Index].Value = subfolderColorImages.Images[checkItem.CheckState == OutlookCheckState.CompleteCheck ? 1 : 0];
				}
			}
		}

		/// <summary>
		///     Handles the Enter event of the dataGridView.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void OnDataGridViewEnter(object sender, EventArgs e)
		{
			// Selected rows use the active highlight color while the grid has focus.
			dataGridView.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
		}

		/// <summary>
		///     Handles the Leave event of the dataGridView.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void OnDataGridViewLeave(object sender, EventArgs e)
		{
			// Selected rows switch to a dimmer color while focus is elsewhere.
			dataGridView.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.InactiveCaption;
		}

		/// <summary>
		///     Sets the check state of all selected rows.
		/// </summary>
		/// <param name="value">The new check state.</param>
		private void SetSelectedRowsCheckState(bool value)
		{
			// true gives CompleteCheck and false gives SimpleCheck, so the rows stay in the list
			// either way.
			foreach (DataGridViewRow row in dataGridView.SelectedRows)
			{
				IRJCheckItem checkItem = (IRJCheckItem) row.Tag;
				if (checkItem != null)
				{
					//change the specified checked state
					checkItem.CheckState = value ? OutlookCheckState.CompleteCheck : OutlookCheckState.SimpleCheck;
					row.Cells[checkColumn.Index].Value = subfolderColorImages.Images[checkItem.CheckState == OutlookCheckState.CompleteCheck ? 1 : 0];
				}
			}
		}

		/// <summary>
		///     Handles the SelectionChanged event of the dataGridView.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event arguments.</param>
		private void OnSelectionChanged(object sender, EventArgs e)
		{
			RefreshButtonStatus();
		}

		/// <summary>
		///     Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			if (disposing)
			{
				// Releases the image list the constructor created.
				subfolderColorImages.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The grid is read-only and users cannot add or delete rows directly, so rows change only
		/// through this class's handlers. The column order check, image, folder, fill is what
		/// MoveSelectedRows relies on.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectFoldersPriorityForm));
			dataGridView = new DataGridView();
			checkColumn = new DataGridViewImageColumn();
			imageColumn = new DataGridViewImageColumn();
			folderColumn = new DataGridViewTextBoxColumn();
			fillColumn = new DataGridViewTextBoxColumn();
			okButton = new Button();
			cancelButton = new Button();
			toolStrip = new TabbableToolStrip();
			messageLabel = new ToolStripLabel();
			moveDownButton = new ToolStripButton();
			moveUpButton = new ToolStripButton();
			separator = new ToolStripSeparator();
			removeButton = new ToolStripButton();
			addButton = new ToolStripButton();
			((System.ComponentModel.ISupportInitialize) dataGridView).BeginInit();
			toolStrip.SuspendLayout();
			SuspendLayout();
			// 
			// dataGridView
			// 
			resources.ApplyResources(dataGridView, "dataGridView");
			dataGridView.AllowUserToAddRows = false;
			dataGridView.AllowUserToDeleteRows = false;
			dataGridView.AllowUserToResizeColumns = false;
			dataGridView.AllowUserToResizeRows = false;
			dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
			dataGridView.BorderStyle = BorderStyle.Fixed3D;
			dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
			dataGridView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
			dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridView.ColumnHeadersVisible = false;
			dataGridView.Columns.AddRange(new DataGridViewColumn[] { checkColumn, imageColumn, folderColumn, fillColumn });
			dataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
			dataGridView.Name = "dataGridView";
			dataGridView.ReadOnly = true;
			dataGridView.RowHeadersVisible = false;
			dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dataGridView.StandardTab = true;
			dataGridView.CellClick += OnDataGridViewCellClick;
			dataGridView.CellDoubleClick += OnDataGridViewCellDoubleClick;
			dataGridView.CellFormatting += OnDataGridViewCellFormatting;
			dataGridView.SelectionChanged += OnSelectionChanged;
			dataGridView.Enter += OnDataGridViewEnter;
			dataGridView.KeyDown += OnDataGridViewKeyDown;
			dataGridView.Leave += OnDataGridViewLeave;
			// 
			// checkColumn
			// 
			checkColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			resources.ApplyResources(checkColumn, "checkColumn");
			checkColumn.Name = "checkColumn";
			checkColumn.ReadOnly = true;
			// 
			// imageColumn
			// 
			imageColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			resources.ApplyResources(imageColumn, "imageColumn");
			imageColumn.Name = "imageColumn";
			imageColumn.ReadOnly = true;
			// 
			// folderColumn
			// 
			folderColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			resources.ApplyResources(folderColumn, "folderColumn");
			folderColumn.Name = "folderColumn";
			folderColumn.ReadOnly = true;
			// 
			// fillColumn
			// 
			fillColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			resources.ApplyResources(fillColumn, "fillColumn");
			fillColumn.Name = "fillColumn";
			fillColumn.ReadOnly = true;
			// 
			// okButton
			// 
			resources.ApplyResources(okButton, "okButton");
			okButton.DialogResult = DialogResult.OK;
			okButton.Name = "okButton";
			okButton.UseVisualStyleBackColor = true;
			// 
			// cancelButton
			// 
			resources.ApplyResources(cancelButton, "cancelButton");
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Name = "cancelButton";
			cancelButton.UseVisualStyleBackColor = true;
			// 
			// toolStrip
			// 
			resources.ApplyResources(toolStrip, "toolStrip");
			toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			toolStrip.Items.AddRange(new ToolStripItem[] { messageLabel, moveDownButton, moveUpButton, separator, removeButton, addButton });
			toolStrip.Name = "toolStrip";
			// 
			// messageLabel
			// 
			resources.ApplyResources(messageLabel, "messageLabel");
			messageLabel.Margin = new Padding(0);
			messageLabel.Name = "messageLabel";
			messageLabel.Overflow = ToolStripItemOverflow.Never;
			messageLabel.Padding = new Padding(0, 0, 0, 4);
			// 
			// moveDownButton
			// 
			resources.ApplyResources(moveDownButton, "moveDownButton");
			moveDownButton.Alignment = ToolStripItemAlignment.Right;
			moveDownButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			moveDownButton.Margin = new Padding(0);
			moveDownButton.Name = "moveDownButton";
			moveDownButton.Padding = new Padding(0, 0, 0, 4);
			moveDownButton.Click += OnMoveDown;
			// 
			// moveUpButton
			// 
			resources.ApplyResources(moveUpButton, "moveUpButton");
			moveUpButton.Alignment = ToolStripItemAlignment.Right;
			moveUpButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			moveUpButton.Margin = new Padding(0);
			moveUpButton.Name = "moveUpButton";
			moveUpButton.Padding = new Padding(0, 0, 0, 4);
			moveUpButton.Click += OnMoveUp;
			// 
			// separator
			// 
			resources.ApplyResources(separator, "separator");
			separator.Alignment = ToolStripItemAlignment.Right;
			separator.Name = "separator";
			// 
			// removeButton
			// 
			resources.ApplyResources(removeButton, "removeButton");
			removeButton.Alignment = ToolStripItemAlignment.Right;
			removeButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			removeButton.Margin = new Padding(0);
			removeButton.Name = "removeButton";
			removeButton.Padding = new Padding(0, 0, 0, 4);
			removeButton.Click += OnRemoveClick;
			// 
			// addButton
			// 
			resources.ApplyResources(addButton, "addButton");
			addButton.Alignment = ToolStripItemAlignment.Right;
			addButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			addButton.Name = "addButton";
			addButton.Padding = new Padding(0, 0, 0, 4);
			addButton.Click += OnAddFolder;
			// 
			// SelectFoldersPriorityForm
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = cancelButton;
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			Controls.Add(dataGridView);
			Controls.Add(toolStrip);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "SelectFoldersPriorityForm";
			ShowIcon = false;
			ShowInTaskbar = false;
			SizeGripStyle = SizeGripStyle.Show;
			((System.ComponentModel.ISupportInitialize) dataGridView).EndInit();
			toolStrip.ResumeLayout(false);
			toolStrip.PerformLayout();
			ResumeLayout(false);
		}
	}
}
