/*
 * Shows schema files in a grid and lets the user pick one, mark favorites or delete files,
 * depending on the mode. Initialize stores the folders to scan and the component ids to match.
 * Each time the form is shown, a background worker opens every schema file, reads its metadata and
 * filters it. Each accepted file comes back to the UI thread as one row in a DataTable, which the
 * grid shows through the table's default view. Typing in the filter box restarts a timer that
 * turns the text into a RowFilter. Deletes and favorite flags change only the table until the
 * dialog closes with OK, when the files are removed from disk and FavoriteFiles is filled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Common.Files;

namespace TordeLor.Controls.WinForms
{
	public class SelectSchemaForm : Form
	{
		/// <summary>
		/// Backing table for the grid. Its columns are added in a fixed order that
		/// bgwFiles_ProgressChanged fills by position, so adding or reordering columns must be done
		/// in both places.
		/// </summary>
		readonly DataTable data = new DataTable();
		bool changed;
		/// <summary>
		/// sourceFolders and filePaths feed the worker, componentIds restricts which files match,
		/// and deletedFiles is the result read after an OK close.
		/// </summary>
		string[] sourceFolders, filePaths, componentIds, deletedFiles;
		/// <summary>
		/// Path to reselect after the next sort; dgvFiles_Sorted consumes it and clears it.
		/// </summary>
		string initialFileName;
		/// <summary>
		/// Extra table columns read by the handlers: stcExists marks compatible files and drives
		/// the red text, the OK button and whether a row may become a favorite.
		/// </summary>
		DataColumn stcDescription, stcExists;
		/// <summary>
		/// Optional metadata test, called on the worker thread.
		/// </summary>
		Predicate<DataCollection> filter;
		SchemaManagerMode mode;

		IContainer components;
		Button btnOK;
		Button btnCancel;
		SplitContainer splFiles;
		DataGridView dgvFiles;
		ProgressBar pbrFiles;
		BackgroundWorker bgwFiles;
		Timer tmrFilter;
		Label lblFavoritesHint;
		TabbableToolStrip tspFiles;
		ToolStripButton btnFilter;
		ToolStripLabel lblSchemas;
		ToolStripSeparator cmiSepDelete;
		ToolStripButton btnDelete;
		ToolStripSizableTextBox txtFilter;
		ToolStripButton btnUnfavorite;
		ToolStripButton btnMarkFavorite;
		ToolStripSeparator cmiSepFilter;
		ContextMenuStrip cmsFiles;
		ToolStripMenuItem cmiMarkFavorite;
		ToolStripMenuItem cmiUnfavorite;
		ToolStripSeparator cmiSepFavorite;
		ToolStripMenuItem cmiCopy;
		ToolStripSeparator cmiSepCopy;
		ToolStripMenuItem cmiCopyAll;
		ToolStripMenuItem cmiSelectAll;
		DataGridViewImageColumn dgcMarkFavorite;
		DataGridViewTextBoxColumn dgcName;
		DataGridViewTextBoxColumn dgcSupport;
		DataGridViewTextBoxColumn dgcSource;
		DataGridViewTextBoxColumn dgcPath;
		DataGridViewTextBoxColumn dgcDescription;
		LinkLabel lblSiteLink;
		Label lblChanges;

		/// <summary>
		/// Mode is assigned after InitializeComponent because its setter touches controls.
		/// </summary>
		public SelectSchemaForm(SchemaManagerMode mode)
		{
			InitializeComponent();
			Mode = mode;
			// Made visible before GetCopyableColumns runs so that the column gets its own copy
			// item.
			dgcSource.Visible = true;

			btnDelete.Image = Images.ImageDelete16;
			cmiCopy.Image = Images.ImageCopy16;
			cmiMarkFavorite.Image = Images.ImageFavorite16;
			cmiUnfavorite.Image = Images.ImageUnfavorite16;
			btnMarkFavorite.Image = Images.ImageFavorite16;
			btnUnfavorite.Image = Images.ImageUnfavorite16;
			btnFilter.Image = Images.ImageUnfilter16;

			// With more than one copyable column, one item per column is inserted ahead of the
			// separator and the copy-all item, and its Tag holds the column name. Otherwise the
			// submenu is removed and cmiCopy itself copies all columns, because its Tag is null.
			var dgcColumns = GetCopyableColumns();
			if (dgcColumns.Count > 1)
			{
				for (int i = 0; i < dgcColumns.Count; ++i)
				{
					ToolStripMenuItem cmi = new ToolStripMenuItem(dgcColumns[i].HeaderText);
					cmi.Tag = dgcColumns[i].Name;
					cmi.Click += cmiCopy_Click;
					cmiCopy.DropDownItems.Insert(i, cmi);
				}
			}
			else
			{
				cmiCopy.DropDownItems.Clear();
				cmiCopy.Click += cmiCopy_Click;
			}

			// Table column names match the grid columns' DataPropertyName values, so the grid
			// binds by name; the last two columns have no grid column.
			data.Columns.Add(dgcMarkFavorite.Name, typeof(Boolean));
			data.Columns.Add(dgcName.Name);
			data.Columns.Add(dgcSource.Name);
			data.Columns.Add(dgcSupport.Name);
			data.Columns.Add(dgcPath.Name);
			stcDescription = data.Columns.Add(StringStore.GetString(1566815299));
			stcExists = data.Columns.Add(StringStore.GetString(1566815285), typeof(Boolean));

			// Without this, the description and exists columns would show up as extra grid
			// columns.
			dgvFiles.AutoGenerateColumns = false;
			dgvFiles.DataSource = data.DefaultView;

			Shown += new EventHandler(SelectSchemaForm_Shown);
		}

		/// <summary>
		/// Manager mode alone shows Delete. Every mode except SelectOne gets the favorite column,
		/// multi-select, the favorite buttons and the context menu; SelectOne is single selection
		/// with none of these.
		/// </summary>
		public SchemaManagerMode Mode
		{
			get { return mode; }
			set
			{
				mode = value;

				btnDelete.Visible = cmiSepDelete.Visible = mode == SchemaManagerMode.Manager;
				dgcMarkFavorite.Visible = dgvFiles.MultiSelect = cmiSepFilter.Visible =
					btnMarkFavorite.Visible = btnUnfavorite.Visible = !(mode == SchemaManagerMode.SelectOne);
				dgvFiles.ContextMenuStrip = dgcMarkFavorite.Visible ? cmsFiles : null;
				switch (mode)
				{
					case SchemaManagerMode.Manager:
						Text = Resources2.LocalizedManageSchemas();
						break;
					case SchemaManagerMode.Favorites:
						Text = Resources2.LocalizedSelectFavorites();
						break;
					case SchemaManagerMode.SelectOne:
						Text = Resources2.LocalizedSelectSchemas();
						break;
				}
			}
		}

		/// <summary>
		/// Returns the path of the first selected row, or null when nothing is selected. The setter
		/// only records a path, which the first sort after loading reselects.
		/// </summary>
		public string SelectedFile
		{
			get
			{
				if (dgvFiles.SelectedRows.Count <= 0)
					return null;

				var drv = dgvFiles.SelectedRows[0].DataBoundItem as DataRowView;
				return (string)drv.Row[dgcPath.Name];
			}
			set { initialFileName = value; }
		}

		public string[] DeletedFiles
		{
			get { return deletedFiles; }
		}

		void setDeletedFiles(string[] value)
		{
			deletedFiles = value;
		}

		public string[] FavoriteFiles { get; set; }

		public bool ShowPurchased { get; set; }

		/// <summary>
		/// Call before showing the form. filePaths is reset so the worker scans the folders; null
		/// componentIds means files are not matched by id.
		/// </summary>
		public void Initialize(string[] schemaFolders, string[] componentIds,
			Predicate<DataCollection> filter = null)
		{
			this.filePaths = null;
			this.sourceFolders = schemaFolders;
			this.componentIds = componentIds;
			this.filter = filter;
			this.changed = false;
		}

		protected override void OnClosed(EventArgs e)
		{
			// The worker checks CancellationPending before each report, so the scan stops at the
			// next accepted file.
			if (bgwFiles.IsBusy)
				bgwFiles.CancelAsync();
			base.OnClosed(e);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Cleared first so it stays null unless the OK path below fills it.
			FavoriteFiles = null;

			if (DialogResult == DialogResult.OK)
			{
				// Rows deleted with the Delete button are still in the table in the Deleted state.
				// Their path must be read from the Original version because a deleted row has no
				// current values.
				DataRow[] deletedDrvs = data.Select(null, null, DataViewRowState.Deleted);
				if (deletedDrvs.Length > 0)
				{
					if (DialogResult.OK == MessageBox.Show(string.Format(
						Resources2.LocalizedDeleteSchemaFiles(), deletedDrvs.Length),
						Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation))
					{
						var list = new List<string>(deletedDrvs.Length);
						foreach (var drv in deletedDrvs)
						{
							string fileName = (string)drv[dgcPath.Name, DataRowVersion.Original];
							// Each file is deleted on its own. A success accepts the row, removing
							// it; a failure rejects the delete so the row shows again, and its
							// path is left out of DeletedFiles.
							try
							{
								File.Delete(fileName);
								list.Add(fileName);
								drv.AcceptChanges();
							}
							catch
							{
								drv.RejectChanges();
							}
						}
						setDeletedFiles(list.ToArray());
						data.AcceptChanges();
					}
					else
						e.Cancel = true;
				}

				if (!e.Cancel)
				{
					// Only rows flagged as favorites, after deletions have been applied, become
					// FavoriteFiles.
					DataRow[] favoriteDrvs = data.Select("[" + dgcMarkFavorite.Name + "] = TRUE");
					FavoriteFiles = Array.ConvertAll(favoriteDrvs, getFilePath);
				}
			}
			else
				data.RejectChanges();

			base.OnClosing(e);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Enter in the filter box applies the filter at once. When exactly one row is shown
			// and selected, Enter falls through to the accept button instead.
			if (keyData == Keys.Return && txtFilter.Focused
				&& (dgvFiles.RowCount != 1 || dgvFiles.SelectedRows.Count != 1))
			{
				tmrFilter_Tick(null, null);
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Set initial focus
			txtFilter.Focus();
		}

		/// <summary>
		/// Escapes text for a DataView LIKE pattern: wildcards and brackets are wrapped in
		/// brackets, and single quotes are doubled. For example, a*b'c becomes a[*]b''c.
		/// </summary>
		static string escapeFilter(string value)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in value)
			{
				if (c == '*' || c == '%' || c == '[' || c == ']')
					sb.Append('[').Append(c).Append(']');
				else
				{
					sb.Append(c);
					if (c == '\'')
						sb.Append(c);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Resets every piece of view state each time the form is shown, so one instance can be
		/// reused after a new Initialize.
		/// </summary>
		void SelectSchemaForm_Shown(object sender, EventArgs e)
		{
			lblChanges.Font = lblFavoritesHint.Font =
				new Font(lblFavoritesHint.Font, FontStyle.Bold);
			setDeletedFiles(null);
			txtFilter.Text = lblFavoritesHint.Text = string.Empty;
			((DataView)dgvFiles.DataSource).RowFilter = null;
			data.Rows.Clear();
			// The favorite column follows MultiSelect, which the Mode setter set.
			dgcMarkFavorite.Visible = dgvFiles.MultiSelect;
			if (filePaths != null || sourceFolders != null)
			{
				enableList(true);
				pbrFiles.Visible = true;
				// RunWorkerAsync throws while the worker is busy, so messages are pumped until a
				// previous scan has finished.
				while (bgwFiles.IsBusy)
					Application.DoEvents();
				bgwFiles.RunWorkerAsync();
			}
			else
				enableList(false);
		}

		/// <summary>
		/// When disabled, the grid panel collapses and the hint lists the folders that were
		/// searched.
		/// </summary>
		void enableList(bool enable)
		{
			if (!enable)
				lblFavoritesHint.Text = Resources2.LocalizedSelectSchemaFolder() + Environment.NewLine +
					(sourceFolders == null ? string.Empty : string.Join(Environment.NewLine, sourceFolders));
			splFiles.Panel1Collapsed = !enable;
			txtFilter.Enabled = btnFilter.Enabled = btnOK.Enabled = enable;
		}

		/// <summary>
		/// Visible text columns that have a data property name, in grid order. The image column and
		/// the unbound description column are left out.
		/// </summary>
		List<DataGridViewColumn> GetCopyableColumns()
		{
			var columns = new List<DataGridViewColumn>(dgvFiles.Columns.Count);
			foreach (DataGridViewColumn dgc in dgvFiles.Columns)
			{
				if (!dgc.Visible)
					continue;
				DataGridViewTextBoxColumn dgcText = dgc as DataGridViewTextBoxColumn;
				if (dgcText != null && !string.IsNullOrEmpty(dgcText.DataPropertyName))
					columns.Add(dgcText);
			}
			return columns;
		}

		/// <summary>
		/// Ignored while loading, which is while the progress bar is visible; RunWorkerCompleted
		/// calls it once afterwards. For an incompatible single row, OK is disabled and the hint is
		/// hidden, which shows the changes label and site link instead.
		/// </summary>
		void dgvFiles_SelectionChanged(object sender, EventArgs e)
		{
			if (pbrFiles.Visible)
				return;

			lblFavoritesHint.Visible = true;

			if (dgvFiles.SelectedRows.Count > 0)
			{
				btnOK.Enabled = btnDelete.Enabled = btnMarkFavorite.Enabled = btnUnfavorite.Enabled = true;
				// Mono's grid reports a row whose item the view has just dropped (deleted) as selected
				if (dgvFiles.SelectedRows.Count == 1 && dgvFiles.SelectedRows[0].DataBoundItem != null)
				{
					DataRow dr = ((DataRowView)dgvFiles.SelectedRows[0].DataBoundItem).Row;
					var exists = (bool)dr[stcExists];
					lblFavoritesHint.Text = dr[stcDescription] as string;
					if (!exists)
						btnOK.Enabled = lblFavoritesHint.Visible = false;
				}
				else
					lblFavoritesHint.Text = Resources2.LocalizedMultipleFiles();
			}
			else
			{
				btnUnfavorite.Enabled = btnMarkFavorite.Enabled = false;
				lblFavoritesHint.Text = Resources2.LocalizedSelectFile();
				if (Mode != SchemaManagerMode.SelectOne)
					btnDelete.Enabled = false;
				else
					btnOK.Enabled = false;
			}
			lblChanges.Visible = lblSiteLink.Visible = !lblFavoritesHint.Visible;
		}

		/// <summary>
		/// Space marks every selected row as a favorite if any selected row is compatible and not
		/// yet a favorite; otherwise it clears them all. Indexing the row by dgcMarkFavorite.Index
		/// relies on the favorite column being first in both the grid and the table.
		/// </summary>
		void SchemaManagerForm_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Return:
					e.Handled = true;
					btnOK.PerformClick();
					break;
				case Keys.Space:
					e.Handled = true;
					foreach (DataGridViewRow dgr in dgvFiles.SelectedRows)
					{
						DataRow dr = ((DataRowView)dgr.DataBoundItem).Row;
						if ((bool)dr[stcExists] && !(bool)dr[dgcMarkFavorite.Index])
						{
							btnMarkFavorite.PerformClick();
							return;
						}
					}
					btnUnfavorite.PerformClick();
					break;
				case Keys.Delete:
					e.Handled = true;
					btnDelete.PerformClick();
					break;
			}
		}

		/// <summary>
		/// Clicking the star toggles it. Turning a favorite on needs a compatible row; turning it
		/// off is always allowed.
		/// </summary>
		void dgvFiles_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex >= 0 && e.ColumnIndex == dgcMarkFavorite.Index)
			{
				DataRowView drv = dgvFiles.Rows[e.RowIndex].DataBoundItem as DataRowView;
				if (drv == null)
					return;
				bool favorite = !(bool)drv.Row[dgcMarkFavorite.Index];
				if (!favorite || (bool)drv.Row[stcExists])
					drv.Row[dgcMarkFavorite.Index] = favorite;
			}
		}

		/// <summary>
		/// Incompatible rows are drawn in red, and the favorite column's bool becomes a filled or
		/// empty star image.
		/// </summary>
		void dgvFiles_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (e.RowIndex >= 0)
			{
				DataRowView drv = dgvFiles.Rows[e.RowIndex].DataBoundItem as DataRowView;
				if (drv != null && !(bool)drv.Row[stcExists])
				{
					DataGridViewCellStyle dgcs = e.CellStyle;
					Color foreColor = Color.Red;
					dgcs.ForeColor = dgcs.SelectionForeColor = foreColor;
				}

				if (e.ColumnIndex == dgcMarkFavorite.Index)
				{
					e.Value = e.Value is bool && (bool)e.Value
						? Images.ImageFavorite16 : Images.ImageUnfavorite16;
					e.FormattingApplied = true;
				}
			}
		}

		void dgvFiles_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// A double-click on the star column would otherwise also accept the dialog or toggle
			// the flag twice.
			if (dgcMarkFavorite.Visible && e.ColumnIndex == dgcMarkFavorite.Index)
				return;
			if (e.RowIndex >= 0 && dgvFiles.SelectedRows.Count > 0)
			{
				// Outside Favorites mode, a double-click accepts the dialog. In Favorites mode it
				// toggles based on the first selected row.
				if (mode != SchemaManagerMode.Favorites)
				{
					btnOK.PerformClick();
					return;
				}

				DataRow dr = ((DataRowView)dgvFiles.SelectedRows[0].DataBoundItem).Row;
				if ((bool)dr[dgcMarkFavorite.Index])
					btnUnfavorite.PerformClick();
				else
					btnMarkFavorite.PerformClick();
			}
		}

		/// <summary>
		/// A left click on empty grid space clears the selection.
		/// </summary>
		void dgvFiles_MouseClick(object sender, MouseEventArgs e)
		{
			DataGridView.HitTestInfo ht = dgvFiles.HitTest(e.X, e.Y);
			if (ht.Type == DataGridViewHitTestType.None
				&& e.Button == MouseButtons.Left)
			{
				dgvFiles.ClearSelection();
			}
		}

		/// <summary>
		/// Dims the selection colour while the grid lacks focus; dgvFiles_Enter restores it.
		/// </summary>
		void dgvFiles_Leave(object sender, EventArgs e)
		{
			dgvFiles.DefaultCellStyle.SelectionBackColor = SystemColors.InactiveCaption;
		}

		void dgvFiles_Enter(object sender, EventArgs e)
		{
			dgvFiles.DefaultCellStyle.SelectionBackColor = SystemColors.Highlight;
		}

		/// <summary>
		/// Only marks rows as deleted, which hides them from the view; the files are removed in
		/// OnClosing when the dialog closes with OK.
		/// </summary>
		void cmiDelete_Click(object sender, EventArgs e)
		{
			changed = true;
			foreach (DataGridViewRow dgr in dgvFiles.SelectedRows)
				(dgr.DataBoundItem as DataRowView).Row.Delete();
		}

		/// <summary>
		/// Wired to CellClick, where a negative row index means a header. It saves the current
		/// selection so dgvFiles_Sorted can restore it after sorting clears it.
		/// </summary>
		void dgvFiles_ColumnHeaderMouseClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0 && dgvFiles.Columns[e.ColumnIndex].SortMode == DataGridViewColumnSortMode.Automatic)
				initialFileName = SelectedFile;
		}

		/// <summary>
		/// Matches the saved path without regard to case and selects the first row that matches.
		/// </summary>
		void dgvFiles_Sorted(object sender, EventArgs e)
		{
			dgvFiles.ClearSelection();
			if (!string.IsNullOrEmpty(initialFileName))
			{
				foreach (DataGridViewRow dgr in dgvFiles.Rows)
				{
					string path = (string)((DataRowView)dgr.DataBoundItem).Row[dgcPath.Name];
					if (string.Compare(initialFileName, path, true) == 0)
					{
						dgr.Selected = true;
						break;
					}
				}
				initialFileName = null;
			}
		}

		/// <summary>
		/// Incompatible rows are skipped, just as in dgvFiles_CellContentClick.
		/// </summary>
		void cmiMarkFavorite_Click(object sender, EventArgs e)
		{
			foreach (DataGridViewRow dgr in dgvFiles.SelectedRows)
			{
				DataRow dr = (dgr.DataBoundItem as DataRowView).Row;
				if (!(bool)dr[stcExists])
					continue;
				dr[dgcMarkFavorite.Name] = true;
			}
		}

		void cmiUnselectFavourite_Click(object sender, EventArgs e)
		{
			foreach (DataGridViewRow dgr in dgvFiles.SelectedRows)
				(dgr.DataBoundItem as DataRowView).Row[dgcMarkFavorite.Name] = false;
		}

		void btnFilter_Click(object sender, EventArgs e)
		{
			txtFilter.Text = null;
		}

		/// <summary>
		/// A null Tag copies all copyable columns separated by tabs; otherwise only the tagged
		/// column is copied. Each selected row ends with a newline, and nothing is copied when the
		/// result is only whitespace.
		/// </summary>
		void cmiCopy_Click(object sender, EventArgs e)
		{
			string text = string.Empty;
			string columnName = ((ToolStripItem)sender).Tag as string;
			foreach (DataGridViewRow dgr in dgvFiles.SelectedRows)
			{
				DataRow dr = ((DataRowView)dgr.DataBoundItem).Row;
				if (string.IsNullOrEmpty(columnName))
				{
					foreach (DataGridViewColumn dgc in GetCopyableColumns())
						text = text + dr[dgc.Name] + '\t';
					text = text.TrimEnd('\t');
				}
				else
					text = text + dr[columnName];
				text += Environment.NewLine;
			}
			if (text.TrimEnd().Length > 0)
				ClipboardHelper.SetText(text);
		}

		void cmiSelectAll_Click(object sender, EventArgs e)
		{
			dgvFiles.SelectAll();
		}

		/// <summary>
		/// The support URL is built from the file name without its extension, and a failure to
		/// start it is ignored.
		/// </summary>
		void lblSiteLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			string selectedFile = SelectedFile;
			if (!string.IsNullOrEmpty(selectedFile))
				try
				{
					Process.Start(Utilities.GetSupportUrl(Path.GetFileNameWithoutExtension(selectedFile)));
				}
				catch
				{ }
		}

		/// <summary>
		/// Restarts the 1000 ms timer on every edit, so the filter runs a second after the last
		/// keystroke.
		/// </summary>
		void SchemaFilter_TextChanged(object sender, EventArgs e)
		{
			btnFilter.Enabled = txtFilter.Text.Length > 0;

			if (tmrFilter.Enabled)
				tmrFilter.Stop();
			tmrFilter.Start();
		}

		/// <summary>
		/// For "foo bar", the filter is ([name] LIKE '%foo%' AND [name] LIKE '%bar%'), plus OR on
		/// the support column with '%foo bar%' when that column is visible. Text is escaped before
		/// it is split on spaces. Empty text clears the filter.
		/// </summary>
		void tmrFilter_Tick(object sender, EventArgs e)
		{
			tmrFilter.Stop();
			string filterText = txtFilter.Text.Trim();
			if (filterText.Length > 0)
			{
				string escapedFilter = escapeFilter(filterText);
				string[] filterParts = escapedFilter.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				// All search terms must be matched
				filterText = "([" + dgcName.Name + "] LIKE '%" + filterParts[0].Trim() + "%'"; // Start with '(' to enforce order of operations
				for (int i = 1; i < filterParts.Length; ++i)
					filterText += " AND [" + dgcName.Name + "] LIKE '%" + filterParts[i].Trim() + "%'";
				filterText += ')'; // End with ')' to enforce order of operations
				// Search in file name column only if it is visible
				if (dgcSupport.Visible)
					filterText += string.Format(" OR [{0}] LIKE '%{1}%'", dgcSupport.Name, escapedFilter);
			}
			((DataView)dgvFiles.DataSource).RowFilter = filterText;
		}

		/// <summary>
		/// AcceptChanges makes the loaded rows the baseline that RejectChanges returns to and that
		/// Delete marks rather than removes. Sorting raises Sorted, which selects the saved path.
		/// The loop then makes the first visible cell of the selected row the current cell.
		/// </summary>
		void bgwFiles_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			pbrFiles.Visible = false;
			if (data.Rows.Count > 0)
			{
				data.AcceptChanges();

				dgvFiles.Sort(dgcName, ListSortDirection.Ascending);
				if (dgvFiles.SelectedRows.Count == 1)
				{
					foreach (DataGridViewRow dgr in dgvFiles.Rows)
						if ((((DataRowView)dgr.DataBoundItem).Row)
							== (((DataRowView)dgvFiles.SelectedRows[0].DataBoundItem).Row))
					{
						foreach (DataGridViewCell dgc in dgr.Cells)
							if (dgc.Visible)
							{
								dgvFiles.CurrentCell = dgc;
								break;
							}
						break;
					}
				}
				dgvFiles_SelectionChanged(null, null);
			}
			else
				enableList(false);
		}

		/// <summary>
		/// Runs on the UI thread. Values are added by position: favorite, name, version, file name
		/// without extension, path, description, and then compatibility, which is true only when a
		/// component version exists and is compatible.
		/// </summary>
		void bgwFiles_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			FileEntry entry = (FileEntry)e.UserState;
			VersionEx componentVersion = entry.Metadata.Get<VersionEx>(StringStore.GetString(1566815435));
			this.data.Rows.Add(FavoriteFiles != null && Array.Exists(FavoriteFiles, isFilePath(entry.FilePath)),
				entry.Metadata.Get<string>(StringStore.GetString(1566815417)),
				componentVersion != null ? componentVersion.ToString() : null,
				Path.GetFileNameWithoutExtension(entry.FilePath), entry.FilePath,
				entry.Metadata.Get<string>(StringStore.GetString(1566815299)),
				componentVersion != null ? Utilities.IsCompatible(componentVersion) : false);
		}

		/// <summary>
		/// Compares paths ordinally without regard to case; used to find the file in FavoriteFiles.
		/// </summary>
		Predicate<string> isFilePath(string filePath)
		{
			return fileName => string.Compare(fileName, filePath, StringComparison.OrdinalIgnoreCase) == 0;
		}

		/// <summary>
		/// Runs on the worker thread. Missing folders are skipped, and an error while listing a
		/// folder ends that folder quietly.
		/// </summary>
		void bgwFiles_DoWork(object sender, DoWorkEventArgs e)
		{
			Utilities.SetUICulture();

			if (filePaths != null)
			{
				foreach (string fileName in filePaths)
					if (!bgwFiles_DoWork(fileName))
						return;
			}
			else if (sourceFolders != null)
			{
				foreach (string sourceFolder in sourceFolders)
				{
					if (Directory.Exists(sourceFolder))
					{
						try
						{
							foreach (string fileName in Directory.GetFiles(sourceFolder, "*." + Globals.Extension.Schema))
								if (!bgwFiles_DoWork(fileName))
									break;
						}
						catch { }
						if (e.Cancel)
							return;
					}
				}
			}
		}

		/// <summary>
		/// Returns false only when cancellation is pending, which stops the loop. Unreadable files
		/// are skipped. A file passes when no ids are given, when it lists no ids, or when the two
		/// lists share one; for example, {A,B} against {B} passes. It must then also pass the
		/// optional predicate.
		/// </summary>
		bool bgwFiles_DoWork(string fileName)
		{
			DataCollection metadata;
			try
			{
				using (SchemaFile schemaFile = SchemaFile.Open(fileName))
					metadata = schemaFile.ReadMetadata(null);
			}
			catch
			{
				return true;
			}
			string[] metaComponentIds = metadata.Get<string[]>(StringStore.GetString(1566815392));
			if (componentIds == null || metaComponentIds == null || metaComponentIds.Length == 0
				|| Array.Exists(componentIds, c => Array.Exists(metaComponentIds, c.Equals)))
			{
				if (filter == null || filter(metadata))
				{
					if (bgwFiles.CancellationPending)
						return false;
					bgwFiles.ReportProgress(0, new FileEntry { FilePath = fileName, Metadata = metadata });
				}
			}
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Each control's Name and DataPropertyName come from the same string, which the table's
		/// column names reuse. CellClick is routed to the header handler, and the grid's KeyDown
		/// drives Enter, Space and Delete.
		/// </summary>
		void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectSchemaForm));
			splFiles = new SplitContainer();
			dgvFiles = new DataGridView();
			dgcMarkFavorite = new DataGridViewImageColumn();
			dgcName = new DataGridViewTextBoxColumn();
			dgcSupport = new DataGridViewTextBoxColumn();
			dgcSource = new DataGridViewTextBoxColumn();
			dgcPath = new DataGridViewTextBoxColumn();
			dgcDescription = new DataGridViewTextBoxColumn();
			cmsFiles = new ContextMenuStrip(components);
			cmiMarkFavorite = new ToolStripMenuItem();
			cmiUnfavorite = new ToolStripMenuItem();
			cmiSepFavorite = new ToolStripSeparator();
			cmiSelectAll = new ToolStripMenuItem();
			cmiCopy = new ToolStripMenuItem();
			cmiSepCopy = new ToolStripSeparator();
			cmiCopyAll = new ToolStripMenuItem();
			lblSiteLink = new LinkLabel();
			lblChanges = new Label();
			lblFavoritesHint = new Label();
			btnOK = new Button();
			btnCancel = new Button();
			pbrFiles = new ProgressBar();
			bgwFiles = new BackgroundWorker();
			tmrFilter = new Timer(components);
			tspFiles = new TabbableToolStrip();
			lblSchemas = new ToolStripLabel();
			btnDelete = new ToolStripButton();
			cmiSepDelete = new ToolStripSeparator();
			btnUnfavorite = new ToolStripButton();
			btnMarkFavorite = new ToolStripButton();
			cmiSepFilter = new ToolStripSeparator();
			btnFilter = new ToolStripButton();
			txtFilter = new ToolStripSizableTextBox();
			splFiles.Panel1.SuspendLayout();
			splFiles.Panel2.SuspendLayout();
			splFiles.SuspendLayout();
			((ISupportInitialize)dgvFiles).BeginInit();
			cmsFiles.SuspendLayout();
			tspFiles.SuspendLayout();
			SuspendLayout();
			// 
			// splFiles
			// 
			resources.ApplyResources(splFiles, StringStore.GetString(1566815377));
			splFiles.FixedPanel = FixedPanel.Panel2;
			splFiles.Name = StringStore.GetString(1566815377);
			splFiles.Panel1.Controls.Add(dgvFiles);
			splFiles.Panel2.Controls.Add(lblSiteLink);
			splFiles.Panel2.Controls.Add(lblChanges);
			splFiles.Panel2.Controls.Add(lblFavoritesHint);
			resources.ApplyResources(splFiles.Panel2, StringStore.GetString(1566815366));
			// 
			// dgvFiles
			// 
			dgvFiles.AllowUserToAddRows = false;
			dgvFiles.AllowUserToDeleteRows = false;
			dgvFiles.AllowUserToResizeColumns = false;
			dgvFiles.AllowUserToResizeRows = false;
			dgvFiles.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			dgvFiles.BackgroundColor = SystemColors.Window;
			dgvFiles.BorderStyle = BorderStyle.Fixed3D;
			dgvFiles.CellBorderStyle = DataGridViewCellBorderStyle.None;
			dgvFiles.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			dgvFiles.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
			resources.ApplyResources(dgvFiles, StringStore.GetString(1566814714));
			dgvFiles.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			dgvFiles.Columns.AddRange(new DataGridViewColumn[] {
				dgcMarkFavorite,
				dgcName,
				dgcSupport,
				dgcSource,
				dgcPath,
				dgcDescription });
			dgvFiles.ContextMenuStrip = cmsFiles;
			dgvFiles.Name = StringStore.GetString(1566814714);
			dgvFiles.ReadOnly = true;
			dgvFiles.RowHeadersVisible = false;
			dgvFiles.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dgvFiles.StandardTab = true;
			dgvFiles.CellClick += new DataGridViewCellEventHandler(dgvFiles_ColumnHeaderMouseClick);
			dgvFiles.CellContentClick += new DataGridViewCellEventHandler(dgvFiles_CellContentClick);
			dgvFiles.CellDoubleClick += new DataGridViewCellEventHandler(dgvFiles_CellDoubleClick);
			dgvFiles.CellFormatting += new DataGridViewCellFormattingEventHandler(dgvFiles_CellFormatting);
			dgvFiles.SelectionChanged += new EventHandler(dgvFiles_SelectionChanged);
			dgvFiles.Sorted += new EventHandler(dgvFiles_Sorted);
			dgvFiles.Enter += new EventHandler(dgvFiles_Enter);
			dgvFiles.KeyDown += new KeyEventHandler(SchemaManagerForm_KeyDown);
			dgvFiles.Leave += new EventHandler(dgvFiles_Leave);
			dgvFiles.MouseClick += new MouseEventHandler(dgvFiles_MouseClick);
			// 
			// dgcMarkFavorite
			// 
			dgcMarkFavorite.DataPropertyName = StringStore.GetString(1566816098);
			resources.ApplyResources(dgcMarkFavorite, StringStore.GetString(1566816098));
			dgcMarkFavorite.Name = StringStore.GetString(1566816098);
			dgcMarkFavorite.ReadOnly = true;
			dgcMarkFavorite.Resizable = DataGridViewTriState.False;
			dgcMarkFavorite.SortMode = DataGridViewColumnSortMode.Automatic;
			// 
			// dgcName
			// 
			dgcName.DataPropertyName = StringStore.GetString(1566816087);
			resources.ApplyResources(dgcName, StringStore.GetString(1566816087));
			dgcName.Name = StringStore.GetString(1566816087);
			dgcName.ReadOnly = true;
			// 
			// dgcSupport
			// 
			dgcSupport.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			dgcSupport.DataPropertyName = StringStore.GetString(1566816056);
			resources.ApplyResources(dgcSupport, StringStore.GetString(1566816056));
			dgcSupport.Name = StringStore.GetString(1566816056);
			dgcSupport.ReadOnly = true;
			// 
			// dgcSource
			// 
			dgcSource.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			dgcSource.DataPropertyName = StringStore.GetString(1566816041);
			resources.ApplyResources(dgcSource, StringStore.GetString(1566816041));
			dgcSource.Name = StringStore.GetString(1566816041);
			dgcSource.ReadOnly = true;
			// 
			// dgcPath
			// 
			dgcPath.DataPropertyName = StringStore.GetString(1566816029);
			resources.ApplyResources(dgcPath, StringStore.GetString(1566816029));
			dgcPath.Name = StringStore.GetString(1566816029);
			dgcPath.ReadOnly = true;
			// 
			// dgcDescription
			// 
			dgcDescription.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			resources.ApplyResources(dgcDescription, StringStore.GetString(1566816014));
			dgcDescription.Name = StringStore.GetString(1566816014);
			dgcDescription.ReadOnly = true;
			dgcDescription.SortMode = DataGridViewColumnSortMode.NotSortable;
			// 
			// cmsFiles
			// 
			cmsFiles.Items.AddRange(new ToolStripItem[] {
				cmiMarkFavorite,
				cmiUnfavorite,
				cmiSepFavorite,
				cmiSelectAll,
				cmiCopy });
			cmsFiles.Name = StringStore.GetString(1566816241);
			resources.ApplyResources(cmsFiles, StringStore.GetString(1566816241));
			// 
			// cmiMarkFavorite
			// 
			cmiMarkFavorite.Name = StringStore.GetString(1566816227);
			resources.ApplyResources(cmiMarkFavorite, StringStore.GetString(1566816227));
			cmiMarkFavorite.Click += new EventHandler(cmiMarkFavorite_Click);
			// 
			// cmiUnfavorite
			// 
			cmiUnfavorite.Name = StringStore.GetString(1566816215);
			resources.ApplyResources(cmiUnfavorite, StringStore.GetString(1566816215));
			cmiUnfavorite.Click += new EventHandler(cmiUnselectFavourite_Click);
			// 
			// cmiSepFavorite
			// 
			cmiSepFavorite.Name = StringStore.GetString(1566816189);
			resources.ApplyResources(cmiSepFavorite, StringStore.GetString(1566816189));
			// 
			// cmiSelectAll
			// 
			cmiSelectAll.Name = StringStore.GetString(1566816167);
			resources.ApplyResources(cmiSelectAll, StringStore.GetString(1566816167));
			cmiSelectAll.Click += new EventHandler(cmiSelectAll_Click);
			// 
			// cmiCopy
			// 
			cmiCopy.DropDownItems.AddRange(new ToolStripItem[] {
				cmiSepCopy,
				cmiCopyAll });
			cmiCopy.Name = StringStore.GetString(1566816143);
			resources.ApplyResources(cmiCopy, StringStore.GetString(1566816143));
			// 
			// cmiSepCopy
			// 
			cmiSepCopy.Name = StringStore.GetString(1566815858);
			resources.ApplyResources(cmiSepCopy, StringStore.GetString(1566815858));
			// 
			// cmiCopyAll
			// 
			cmiCopyAll.DisplayStyle = ToolStripItemDisplayStyle.Text;
			cmiCopyAll.Name = StringStore.GetString(1566815836);
			resources.ApplyResources(cmiCopyAll, StringStore.GetString(1566815836));
			cmiCopyAll.Click += new EventHandler(cmiCopy_Click);
			// 
			// lblSiteLink
			// 
			resources.ApplyResources(lblSiteLink, StringStore.GetString(1566815810));
			lblSiteLink.Name = StringStore.GetString(1566815810);
			lblSiteLink.TabStop = true;
			lblSiteLink.LinkClicked += new LinkLabelLinkClickedEventHandler(lblSiteLink_LinkClicked);
			// 
			// lblChanges
			// 
			resources.ApplyResources(lblChanges, StringStore.GetString(1566815785));
			lblChanges.Name = StringStore.GetString(1566815785);
			// 
			// lblFavoritesHint
			// 
			resources.ApplyResources(lblFavoritesHint, StringStore.GetString(1566815496));
			lblFavoritesHint.Name = StringStore.GetString(1566815496);
			// 
			// btnOK
			// 
			resources.ApplyResources(btnOK, StringStore.GetString(1566816322));
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Name = StringStore.GetString(1566816322);
			btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			resources.ApplyResources(btnCancel, StringStore.GetString(1566816354));
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Name = StringStore.GetString(1566816354);
			btnCancel.UseVisualStyleBackColor = true;
			// 
			// pbrFiles
			// 
			resources.ApplyResources(pbrFiles, StringStore.GetString(1566815761));
			pbrFiles.Name = StringStore.GetString(1566815761);
			pbrFiles.Style = ProgressBarStyle.Marquee;
			// 
			// bgwFiles
			// 
			bgwFiles.WorkerReportsProgress = true;
			bgwFiles.WorkerSupportsCancellation = true;
			bgwFiles.DoWork += new DoWorkEventHandler(bgwFiles_DoWork);
			bgwFiles.ProgressChanged += new ProgressChangedEventHandler(bgwFiles_ProgressChanged);
			bgwFiles.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwFiles_RunWorkerCompleted);
			// 
			// tmrFilter
			// 
			tmrFilter.Interval = 1000;
			tmrFilter.Tick += new EventHandler(tmrFilter_Tick);
			// 
			// tspFiles
			// 
			tspFiles.CanOverflow = false;
			resources.ApplyResources(tspFiles, StringStore.GetString(1566816556));
			tspFiles.GripStyle = ToolStripGripStyle.Hidden;
			tspFiles.Items.AddRange(new ToolStripItem[] {
				lblSchemas,
				btnDelete,
				cmiSepDelete,
				btnUnfavorite,
				btnMarkFavorite,
				cmiSepFilter,
				btnFilter,
				txtFilter });
			tspFiles.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
			tspFiles.Name = StringStore.GetString(1566816556);
			// 
			// lblSchemas
			// 
			lblSchemas.Name = StringStore.GetString(1566815747);
			lblSchemas.Padding = new Padding(0, 0, 0, 4);
			resources.ApplyResources(lblSchemas, StringStore.GetString(1566815747));
			// 
			// btnDelete
			// 
			btnDelete.Alignment = ToolStripItemAlignment.Right;
			resources.ApplyResources(btnDelete, StringStore.GetString(1566815989));
			btnDelete.Margin = new Padding(0);
			btnDelete.Name = StringStore.GetString(1566815989);
			btnDelete.Padding = new Padding(0, 0, 0, 4);
			btnDelete.Click += new EventHandler(cmiDelete_Click);
			// 
			// cmiSepDelete
			// 
			cmiSepDelete.Alignment = ToolStripItemAlignment.Right;
			cmiSepDelete.Name = StringStore.GetString(1566815960);
			resources.ApplyResources(cmiSepDelete, StringStore.GetString(1566815960));
			// 
			// btnUnfavorite
			// 
			btnUnfavorite.Alignment = ToolStripItemAlignment.Right;
			btnUnfavorite.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(btnUnfavorite, StringStore.GetString(1566815943));
			btnUnfavorite.Margin = new Padding(0);
			btnUnfavorite.Name = StringStore.GetString(1566815943);
			btnUnfavorite.Padding = new Padding(0, 0, 0, 4);
			btnUnfavorite.Click += new EventHandler(cmiUnselectFavourite_Click);
			// 
			// btnMarkFavorite
			// 
			btnMarkFavorite.Alignment = ToolStripItemAlignment.Right;
			btnMarkFavorite.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(btnMarkFavorite, StringStore.GetString(1566815915));
			btnMarkFavorite.Margin = new Padding(0);
			btnMarkFavorite.Name = StringStore.GetString(1566815915);
			btnMarkFavorite.Padding = new Padding(0, 0, 0, 4);
			btnMarkFavorite.Click += new EventHandler(cmiMarkFavorite_Click);
			// 
			// cmiSepFilter
			// 
			cmiSepFilter.Alignment = ToolStripItemAlignment.Right;
			cmiSepFilter.Name = StringStore.GetString(1566815901);
			resources.ApplyResources(cmiSepFilter, StringStore.GetString(1566815901));
			// 
			// btnFilter
			// 
			btnFilter.Alignment = ToolStripItemAlignment.Right;
			btnFilter.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(btnFilter, StringStore.GetString(1566815878));
			btnFilter.Margin = new Padding(0);
			btnFilter.Name = StringStore.GetString(1566815878);
			btnFilter.Padding = new Padding(0, 0, 0, 4);
			btnFilter.Click += new EventHandler(btnFilter_Click);
			// 
			// txtFilter
			// 
			txtFilter.Alignment = ToolStripItemAlignment.Right;
			txtFilter.Name = StringStore.GetString(1566812526);
			resources.ApplyResources(txtFilter, StringStore.GetString(1566812526));
			txtFilter.TextChanged += new EventHandler(SchemaFilter_TextChanged);
			// 
			// SelectSchemaForm
			// 
			AcceptButton = btnOK;
			resources.ApplyResources(this, StringStore.GetString(1566816652));
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			Controls.Add(tspFiles);
			Controls.Add(pbrFiles);
			Controls.Add(splFiles);
			Controls.Add(btnCancel);
			Controls.Add(btnOK);
			MinimizeBox = false;
			Name = StringStore.GetString(1566812511);
			ShowIcon = false;
			ShowInTaskbar = false;
			SizeGripStyle = SizeGripStyle.Show;
			splFiles.Panel1.ResumeLayout(false);
			splFiles.Panel2.ResumeLayout(false);
			splFiles.ResumeLayout(false);
			((ISupportInitialize)dgvFiles).EndInit();
			cmsFiles.ResumeLayout(false);
			tspFiles.ResumeLayout(false);
			tspFiles.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Converter used by OnClosing to turn favorite rows into paths.
		/// </summary>
		string getFilePath(DataRow dr)
		{
			return (string)dr[dgcPath.Name];
		}

		/// <summary>
		/// Carries one accepted file from the worker to the UI thread as the ReportProgress state.
		/// </summary>
		struct FileEntry
		{
			public string FilePath;
			public DataCollection Metadata;
		}
	}
}
