/*
 * Shows the saved action groups that match the caller's manual flags and have at least one
 * existing schema file, with one grid row per group. Each row's Tag holds a working clone, and
 * every add, copy, rename, remove, reorder, classification or parameter edit changes only those
 * clones and enables the Apply button, which doubles as the unsaved-changes flag. Apply writes
 * removals and the clones back to the shared group collection and saves it. Selecting a single row
 * loads its group into the shared execution context and rebuilds the right-hand controls, and Run
 * executes a clone of that context. Window placement and splitter distance are restored on load
 * and saved on every close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Resources;
using System.Windows.Forms;

using Microsoft.Win32;

using TordeLor.Common;
using TordeLor.Common.Shared;
using TordeLor.Controls.WinForms;
using TordeLor.Engine;
using TordeLor.Component.Outlook;
using TordeLor.Component.Outlook.Properties;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
	/// <summary>
	/// Provides the "Quick Launch" form.
	/// </summary>
	internal sealed class QuickLaunchManager : Form
	{
		/// <summary>
		/// Shared with the right-hand context control: SetInput and SetGroup on it decide what that
		/// control shows, and it is cloned for each run.
		/// </summary>
		private readonly OutlookExecutionContext m_executionContext;
		private readonly OutlookManualFlags m_manualFlags;
		/// <summary>
		/// Groups deleted from the grid since the last Apply; Apply removes their persisted copies
		/// by Id and then clears this list.
		/// </summary>
		private readonly List<IOutlookGroup> m_groupsRemoved = new List<IOutlookGroup>();
		/// <summary>
		/// Created on the first New click and reused afterwards, so the picker keeps its state
		/// between uses.
		/// </summary>
		private SelectSchemaForm m_schemaForm;
		/// <summary>
		/// Set only by Apply, when a row's position differs from its stored Index or a non-tutorial
		/// group was not active at open time; on close it triggers SetActiveGroups. This differs
		/// from the Apply button state, which tracks unsaved edits.
		/// </summary>
		private bool m_isModified;
		/// <summary>
		/// Input captured once at construction and re-applied on every selection change, so each
		/// group is shown against the same input.
		/// </summary>
		private string[] m_input;
		private LicenseType m_licenseType;
		/// <summary>
		/// Ids of the listed groups that were not tutorials when the dialog opened; Apply compares
		/// against this to spot groups that have newly become active.
		/// </summary>
		private List<Guid> m_activeGuids = new List<Guid>();

		/// <summary>
		/// Initializes a new instance of the TordeLor.Component.Outlook.Controls.WinForms.QuickLaunchManager class.
		/// </summary>
		/// <param name="context">An OutlookExecutionContext</param>
		/// <param name="manualFlags">An OutlookManualFlags value</param>
		public QuickLaunchManager (IOutlookExecutionContext context, OutlookManualFlags manualFlags)
		{
			OutlookSetup.Initialize(this, null);

			// Initialize each component
			InitializeComponent();

			// Start with the first option
			m_comboRuleOption.SelectedIndex = 0;

			// Save some of the parameters
			m_executionContext = (OutlookExecutionContext)context;
			// The flags are stored on the shared context, and IsBack is cleared, before any group
			// is loaded into it.
			m_executionContext.ManualFlags = manualFlags;
			m_executionContext.IsBack = false;
			m_manualFlags = manualFlags;
			m_input = m_executionContext.Input;
			this.Icon = Images.IconMain;
			// The button is taken out of the form's Controls collection, but the field and its
			// Click wiring remain.
			this.Controls.Remove(m_btnGetMore);

			// Hide the source button and set the images
			m_menuSource.Visible = false;
			m_menuNew.Image = Images.ImageNew16.GetDpiImage();
			m_menuCopy.Image = Images.ImageCopy16.GetDpiImage();
			m_menuRemove.Image = Images.ImageDelete16.GetDpiImage();
			m_menuMoveUp.Image = Images.ImageUp16.GetDpiImage();
			m_menuMoveDown.Image = Images.ImageDown16.GetDpiImage();
			m_menuRename.Image = Images.ImageRename16.GetDpiImage();
			m_btnRun.Image = Images.ImageStart16.GetDpiImage();
			m_btnApply.Image = Images.ImageSave16.GetDpiImage();
			m_btnClose.Image = Images.ImageExit16.GetDpiImage();
			m_btnHelp.Image = Images.ImageHelp16.GetDpiImage();

			// Disable the help for this form (if there is none)
			const string helpUrl = null;
			// helpUrl is a null constant, so this branch always runs: Help is disabled and removed
			// from the form.
			if (string.IsNullOrEmpty(helpUrl))
			{
				m_btnHelp.Enabled = false;
				this.Controls.Remove(m_btnHelp);
			}

			// Build a set of actions
			const OutlookManualFlags excludeFlags = OutlookManualFlags.IsDefaultRule | OutlookManualFlags.IsFields | OutlookManualFlags.IsFavorite | OutlookManualFlags.IsTutorial;
			// Example: if manualFlags is IsQuickLaunch|IsFavorite, then targetFlags is
			// IsQuickLaunch. A group qualifies when it carries every remaining bit, so favorite,
			// tutorial, field and default-rule bits never filter.
			OutlookManualFlags targetFlags = manualFlags & ~excludeFlags;
			List<IOutlookGroup> groups = new List<IOutlookGroup>();
			// A group is listed only if at least one of its rules names a schema file that exists
			// on disk; only the non-tutorial ones count as active.
			foreach (IOutlookGroup group in OutlookSetup.Instance.ActionForm.GroupCollection)
				if ((group.ManualFlags & targetFlags) == targetFlags)
					if (group.Rules.Any(x => File.Exists(x.Schema)))
					{
						groups.Add(group);
						if ((group.ManualFlags & OutlookManualFlags.IsTutorial) == 0)
							m_activeGuids.Add(group.Id);
					}
			// Rows follow the stored Index in ascending order, and Apply later rewrites Index from
			// row position.
			groups.Sort((x, y) => x.Index - y.Index);

			// Add the entries
			foreach (IOutlookGroup group in groups)
			{
				// Rows.Add returns the new row's index, which is used to fetch the row itself.
				DataGridViewRow row = m_grid.Rows[m_grid.Rows.Add()];
				row.Cells[0].Value = group.Name;
				// The row holds a clone, so edits stay out of the shared collection until Apply.
				row.Tag = group.Clone();
			}
			// Selection is cleared before the handler is attached. Selecting row 0 afterwards then
			// raises SelectionChanged once and fills the right panel.
			m_grid.ClearSelection();
			m_grid.SelectionChanged += this.OnSelectedItemChanged;
			if (m_grid.RowCount > 0)
			{
				m_grid.CurrentCell = m_grid.Rows[0].Cells[0];
				m_grid.CurrentCell.Selected = true;
			}
		}

		#region Internal Members

		/// <exclude/>
		protected override void WndProc (ref Message e)
		{
			e.SetRestoreLocation(this);
			base.WndProc(ref e);
		}

		/// <exclude/>
		protected override void OnLoad (EventArgs e)
		{
			base.OnLoad(e);

			// Restore the saved form data
			OutlookSetup.Instance.WindowManager.RestoreFormData(this, "QuickLaunchManager");
			// A saved distance is applied only when it is positive; zero keeps the layout's own
			// splitter position.
			if (OutlookSetup.Instance.WindowManager.GetSplitterDistance() > 0)
				m_splitContainer.SplitterDistance = OutlookSetup.Instance.WindowManager.GetSplitterDistance();
		}

		/// <exclude/>
		protected override void OnClosed (EventArgs e)
		{
			// Save the parameters
			if (m_isModified)
				OutlookSetup.Instance.SetActiveGroups(m_manualFlags);
			// Layout is saved on every close, whether or not anything was applied.
			OutlookSetup.Instance.WindowManager.SetSplitterDistance(m_splitContainer.SplitterDistance);
			OutlookSetup.Instance.WindowManager.SaveFormData(this, "QuickLaunchManager");
			OutlookSetup.Instance.WindowManager.SaveToRegistry(OutlookSetup.RegistryPath);

			base.OnClosed(e);
		}

		/// <exclude/>
		protected override void OnClosing (CancelEventArgs e)
		{
			// An enabled Apply button means there are unsaved edits. Yes applies and then closes,
			// No closes and discards them, and Cancel keeps the dialog open. Escape reaches this
			// path through the Close button.
			if (m_btnApply.Enabled)
			{
				DialogResult result = MessageBox.Show(this, Resources.QuickLaunchManager_007, Globals.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if (result == DialogResult.Yes)
					OnClickApply(m_btnApply, null);
				else if (result == DialogResult.Cancel)
					e.Cancel = true;
			}
			base.OnClosing(e);
		}

		/// <exclude/>
		protected override void OnHelpRequested (HelpEventArgs e)
		{
			// Perform the equivalent of a click on the Help button
			e.Handled = true;
			// e.Handled is always set, so the default help never shows; the Help button is clicked
			// only when this form is the active one.
			if (Form.ActiveForm == this)
				m_btnHelp.PerformClick();
		}

		/// <exclude/>
		protected override bool ProcessCmdKey (ref Message e, Keys keys)
		{
			// If the user presses escape,
			// simulate a click on Close
			if (keys == Keys.Escape && !m_grid.IsCurrentCellInEditMode)
			{
				// Escape during a cell edit is left to the grid, which cancels the rename instead
				// of closing the dialog.
				m_btnClose.PerformClick();
				return true;
			}
			return base.ProcessCmdKey(ref e, keys);
		}

		/// <exclude/>
		protected override void Dispose (bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Returns null unless exactly one row is selected, so a multi-row selection leaves the
		/// right panel without a group.
		/// </summary>
		IOutlookGroup GetCurrentAction ()
		{
			if (m_grid.SelectedRows.Count != 1)
				return null;
			return m_grid.SelectedRows[0].Tag as IOutlookGroup;
		}

		/// <summary>
		/// The Apply button's enabled state is the only record of unsaved edits; OnClosing reads
		/// it.
		/// </summary>
		void SetModified (bool isModified)
		{
			m_btnApply.Enabled = isModified;
		}

		/// <summary>
		/// Filter handed to the schema picker, evaluated against the dialog's manual flags.
		/// </summary>
		bool IsSchemaVisible (DataCollection schema)
		{
			return OutlookSetup.IsSchemaVisible(schema, m_manualFlags);
		}

		#endregion

		#region Event Handlers

		void OnClickHelp (object sender, EventArgs e)
		{
			// Reads the help URL from the metadata of the first rule's schema item of the selected
			// group.
			string url = ((OutlookRule)GetCurrentAction().Rules[0]).SchemaItem.Metadata.Get<string>(MetaDataKeys.HelpUrl);
			CommandForm.ShowHelpMenu(m_btnHelp, Resources.Common_002, url, true);
		}

		void OnClickClose (object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Removals are handled before the rows are written back. Because the grid holds clones,
		/// deleted groups are matched to their persisted copies by Id.
		/// </summary>
		void OnClickApply (object sender, EventArgs e)
		{
			// Remove the groups that the user deleted
			foreach (IOutlookGroup group in m_groupsRemoved)
			{
				// Remove the persisted item
				IOutlookGroup persist = OutlookSetup.Instance.ActionForm.GroupCollection.GetGroup(group.Id);
				if (persist != null)
					OutlookSetup.Instance.ActionForm.GroupCollection.Remove(persist);
			}
			m_groupsRemoved.Clear();

			// Apply each group's values
			for (int i = 0; i < m_grid.RowCount; i++)
			{
				IOutlookGroup group = m_grid.Rows[i].Tag as IOutlookGroup;
				if (group == null)
					continue;
				// Index is rewritten to the row position. Example: a group moved from row 3 to row
				// 1 gets Index 1 and sets m_isModified. New and copied groups carry Index -1, so
				// they always count as changed.
				if (group.Index != i)
				{
					group.Index = i;
					m_isModified = true;
				}
				if ((group.ManualFlags & OutlookManualFlags.IsTutorial) == 0 && !m_activeGuids.Contains(group.Id))
					m_isModified = true;
				// Another clone is handed over, so the row's object and the persisted object
				// remain separate instances.
				OutlookSetup.Instance.ActionForm.GroupCollection.UpdateGroup(group.Clone());
			}
			// The whole action set is written to the action file, and then Apply is disabled.
			OutlookSetup.Instance.ActionForm.SaveActions(OutlookSetup.ActionFormFile);
			SetModified(false);
		}

		void OnClickRun (object sender, EventArgs e)
		{
			IOutlookGroup group = GetCurrentAction();
			// The group is set on the shared context and a clone is executed, so state from the
			// run stays out of the dialog's context; only IsChanged is carried back.
			m_executionContext.SetGroup(group);

			IOutlookExecutionContext clone = m_executionContext.Clone();
			// The run uses its own fixed flags instead of the dialog's manual flags.
			OutlookSetup.Instance.ExecuteContext(clone, OutlookManualFlags.IsFields | OutlookManualFlags.IsQuickLaunch | OutlookManualFlags.ManageableFillsOnly, this.Handle);
			if (clone.IsChanged)
				m_executionContext.IsChanged = true;
		}

		void OnClickNew (object sender, EventArgs e)
		{
			// Prompt the user for a schema file
			if (m_schemaForm == null)
			{
				m_schemaForm = new SelectSchemaForm(SchemaManagerMode.Add);
				OutlookSetup.Initialize(m_schemaForm, null);
				m_schemaForm.Initialize(OutlookSetup.Instance.Configuration.SchemaFolders, null, x => IsSchemaVisible(x));
			}
			// ShowPurchased is copied into the picker before it opens and read back afterwards,
			// whatever the dialog result.
			m_schemaForm.ShowPurchased = OutlookSetup.Instance.WindowManager.GetShowPurchased();
			DialogResult result = m_schemaForm.ShowDialog(this);
			// m_licenseType is refreshed after the picker closes.
			NativeMethods.Register(null, out m_licenseType, null);

			// See if we should add the items
			if (result == DialogResult.OK)
			{
				int firstIndex = -1;
				foreach (string schemaFile in m_schemaForm.FavoriteFiles)
				{
					// Each chosen schema file becomes a new one-rule group flagged as favorite,
					// with Index -1 so that Apply assigns its position. Name and description come
					// from the rule.
					OutlookRule rule = new OutlookRule()
					{
						Schema = schemaFile,
					};
					OutlookGroup group = new OutlookGroup()
					{
						IsEnabled = true,
						ManualFlags = m_manualFlags | OutlookManualFlags.IsFavorite,
						Index = -1,
						Name = rule.Name,
						Description = rule.Description
					};
					group.Rules.Add(rule);

					int rowIndex = m_grid.Rows.Add();
					// Remembers the first appended row so it can be selected when several files
					// are added.
					if (firstIndex < 0)
						firstIndex = rowIndex;

					DataGridViewRow row = m_grid.Rows[rowIndex];
					row.Tag = group;
					row.Cells[0].Value = group.Name;
				}
				m_grid.ClearSelection();
				if (firstIndex >= 0)
				{
					m_grid.CurrentCell = m_grid.Rows[firstIndex].Cells[0];
					m_grid.CurrentCell.Selected = true;
				}
				// Called directly to rebuild the right-hand controls for the newly selected group
				// and to enable Apply.
				this.OnContextChanged(m_controlContext, null);
			}
			OutlookSetup.Instance.WindowManager.SetShowPurchased(m_schemaForm.ShowPurchased);
		}

		void OnClickCopy (object sender, EventArgs e)
		{
			// The clone gets fresh Ids, so Apply stores it as a separate group instead of
			// overwriting the source.
			IOutlookGroup group = GetCurrentAction().Clone();
			group.CreateGuids();
			group.Index = -1;
			int rowIndex = m_grid.Rows.Add();

			m_grid.ClearSelection();
			DataGridViewRow row = m_grid.Rows[rowIndex];
			row.Tag = group;
			// The cell values are copied from CurrentRow, which still points at the source row
			// because ClearSelection does not move the current cell. The copy is appended at the
			// end.
			for (int i = 0; i < row.Cells.Count; i++)
				row.Cells[i].Value = m_grid.CurrentRow.Cells[i].Value;

			m_grid.CurrentCell = row.Cells[0];
			m_grid.CurrentCell.Selected = true;

			SetModified(true);
		}

		void OnClickRename (object sender, EventArgs e)
		{
			// BeginEdit(true) starts the edit with the text selected. OnCellBeginEdit can cancel
			// it, and OnCellEndEdit commits the new name.
			if (!m_grid.BeginEdit(true))
				return;
		}

		void OnClickRemove (object sender, EventArgs e)
		{
			// Remove the action from the list
			IOutlookGroup group;
			// The selection is copied first because removing rows changes SelectedRows.
			DataGridViewRow[] rows = new DataGridViewRow[m_grid.SelectedRows.Count];
			m_grid.SelectedRows.CopyTo(rows, 0);
			// The loop walks from the bottom, so removing row i never shifts any row that has not
			// yet been visited.
			for (int i = m_grid.Rows.Count - 1; i >= 0; i--)
			{
				if (Array.IndexOf(rows, m_grid.Rows[i]) < 0)
					continue;

				// See if we need to delete this group
				group = m_grid.Rows[i].Tag as IOutlookGroup;
				if (group != null)
					m_groupsRemoved.Add(group);

				// Remove the row
				m_grid.Rows.RemoveAt(i);

				// Fix the indices
				for (int j = i; j < m_grid.Rows.Count; j++)
				{
					group = m_grid.Rows[j].Tag as IOutlookGroup;
					if (group != null)
						group.Index--;
				}
			}
			SetModified(true);
		}

		void OnClickMove (object sender, EventArgs e)
		{
			// Detached during the swaps so each Selected toggle does not reload the panel; it is
			// reattached and called once at the end.
			m_grid.SelectionChanged -= this.OnSelectedItemChanged;

			bool isUp = (sender == m_menuMoveUp);
			// Up starts at row 1 and runs downward, and Down starts at the second-to-last row and
			// runs upward. A selected block therefore moves as a unit. Example: with A,B,C and B,C
			// selected, moving up turns A,B,C into B,A,C and then B,C,A.
			for (int i = (isUp ? 1 : m_grid.RowCount - 2); i != (isUp ? m_grid.RowCount : -1); i += (isUp ? 1 : -1))
			{
				DataGridViewRow current = m_grid.Rows[i];
				if (!current.Selected)
					continue;
				DataGridViewRow previous = m_grid.Rows[i + (isUp ? -1 : +1)];

				// Rows swap their Tag and cell values instead of being moved, and the selection
				// follows the moved content.
				object temp = current.Tag;
				current.Tag = previous.Tag;
				previous.Tag = temp;
				for (int j = 0; j < current.Cells.Count; j++)
				{
					temp = current.Cells[j].Value;
					current.Cells[j].Value = previous.Cells[j].Value;
					previous.Cells[j].Value = temp;
				}
				current.Selected = false;
				previous.Selected = true;
			}

			var currentRows = m_grid.SelectedRows;
			if (currentRows.Count > 0)
			{
				var first = currentRows[currentRows.Count - 1];
				// If the tracked row has scrolled out of view, the grid scrolls so that it is at
				// the top when moving up, or one screen above it when moving down.
				if (!first.Displayed)
					m_grid.FirstDisplayedScrollingRowIndex = (isUp ? first.Index : first.Index - m_grid.DisplayedRowCount(false));
				// With a single selected row, the current cell follows it so that keyboard focus
				// stays on the moved item.
				if (currentRows.Count == 1)
					m_grid.CurrentCell = currentRows[0].Cells[0];
			}
			m_grid.SelectionChanged += this.OnSelectedItemChanged;
			this.OnSelectedItemChanged(m_grid, null);
			SetModified(true);
		}

		void OnClickSource (object sender, EventArgs e)
		{
			IOutlookGroup group = GetCurrentAction();
			if (group == null)
				return;

			try
			{
				// For hosts at or above the E2016 level, a DWORD value is read under a per-user
				// key built from a resource format and the numeric host version. If the value is
				// not 1, the user is asked; Yes stores 1 and shows a notice. Either way the method
				// returns, so the source dialog appears only on a later click.
				if (StaticLoaders.Manager.Version >= OfficeVersion.E2016)
				{
					using (var key = Registry.CurrentUser.OpenSubKey(String.Format(Resources.Common_003, (int)StaticLoaders.Manager.Version), true))
					if ((int)key.GetValue(Resources.Common_005, 0) != 1)
					{
						if (MessageBox.Show(Resources.QuickLaunchManager_002, Globals.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						{
							key.SetValue(Resources.Common_005, 1);
							MessageBox.Show(Resources.QuickLaunchManager_003, Globals.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
						// Any exception in the registry step is swallowed, and the source text is
						// then built as usual.
						return;
					}
				}
			}
			catch { }


			// Build the source text
			string sourceText = Resources.QuickLaunchManager_004;
			// Format arguments: {0} is a bitness suffix used only in 64-bit processes, {1} is the
			// schema file name without its extension, and {2} is the group Id as 32 hex digits
			// without hyphens.
			string formatVersion = Environment.Is64BitProcess ? @"\_64bit" : string.Empty;
			string schemaName = Path.GetFileNameWithoutExtension(group.Rules[0].Schema);
			Guid guid = group.Id;
			using (CommandForm form = new CommandForm(
				String.Format(sourceText, formatVersion, schemaName, guid.ToString("N")), null, null))
			{
				form.Font = this.Font;
				form.SetHelp(Resources.Common_004, Resources.Common_006, true);
				form.ShowDialog(this);
			}
		}

		void OnSelectedItemChanged (object sender, EventArgs e)
		{
			IOutlookGroup group = GetCurrentAction();
			if (group != null)
			{
				m_lblMessage.Visible = false;
				// Detached so that setting the combo from the group's flags does not rewrite those
				// flags or mark the list modified.
				m_comboRuleOption.SelectedIndexChanged -= this.OnChangeRuleOption;
				// Tutorial maps to 2 even when the favorite bit is also set; a group with neither
				// bit maps to 1, and a favorite maps to 0.
				if ((group.ManualFlags & OutlookManualFlags.IsTutorial) != 0)
					m_comboRuleOption.SelectedIndex = 2;
				else if ((group.ManualFlags & OutlookManualFlags.IsFavorite) == 0)
					m_comboRuleOption.SelectedIndex = 1;
				else
					m_comboRuleOption.SelectedIndex = 0;
				m_comboRuleOption.SelectedIndexChanged += this.OnChangeRuleOption;

				// Update the execution context
				m_executionContext.SetInput(m_input);
				m_executionContext.SetGroup(group);

				// Initialize the controls that represent the actions
				m_controlContext.Initialize(m_executionContext, true);
			}
			else
			{
				m_lblMessage.Visible = true;
			}

			m_controlContext.Visible = !m_lblMessage.Visible;
			// Run needs exactly one selected group and at least one control item from the context
			// control.
			m_btnRun.Enabled = !m_lblMessage.Visible && m_controlContext.HasAnyItems();

			OutlookItemType inputType = OutlookRule.GetIteratedType(group != null ? group.Rules[0].InputType : null);
			bool enableIteratedSchema = (group != null) ?
				group.Rules[0].Schema.EndsWith(Resources.Common_007, StringComparison.CurrentCultureIgnoreCase) : false;
			// Source also requires Run to be enabled, plus either an Item or Folder iterated input
			// type or a schema name ending in the resource suffix.
			m_menuSource.Enabled = m_btnRun.Enabled && ((inputType == OutlookItemType.Item || inputType == OutlookItemType.Folder) || enableIteratedSchema);
			m_splitContainer.Panel2.Enabled = group != null;
			// Rename stays disabled while a cell is being edited.
			m_menuRename.Enabled = group != null && !m_grid.IsCurrentCellInEditMode;

			if (m_grid.SelectedRows.Count > 0)
			{
				m_menuCopy.Enabled = (group != null);
				// Move Up is disabled when row 0 is among the selected rows, and Move Down when
				// the last row is. Copy needs a single group, while Remove accepts any selection.
				m_menuMoveUp.Enabled = !m_grid.Rows[0].Selected;
				m_menuMoveDown.Enabled = !m_grid.Rows[m_grid.RowCount - 1].Selected;
				m_menuRemove.Enabled = true;
			}
			else
			{
				m_menuCopy.Enabled = false;
				m_menuMoveUp.Enabled = m_menuMoveDown.Enabled = false;
				m_menuRemove.Enabled = false;
			}
		}

		#endregion

		private void OnCellBeginEdit (object sender, DataGridViewCellCancelEventArgs e)
		{
			// Cancels editing unless exactly one row with a group is selected.
			if (GetCurrentAction() == null)
				e.Cancel = true;
		}

		private void OnCellEndEdit (object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex >= 0 && e.ColumnIndex == OutlookNameColumn.Index)
			{
				IOutlookGroup group = this.m_grid.Rows[e.RowIndex].Tag as IOutlookGroup;
				// The name is stored only when it actually changed, so an unchanged edit does not
				// enable Apply. It reaches the persisted group on Apply.
				if (group != null && (string)this.m_grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != group.Name)
				{
					// Set the name
					group.Name = (string)this.m_grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
					this.SetModified(true);
				}
			}
		}

		private void OnGridKeyDown (object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				// Delete and Ctrl+Up/Down go through the toolbar buttons, so each button's enabled
				// state also governs its key.
				this.m_menuRemove.PerformClick();
			}
			else if ((e.Modifiers & Keys.Control) != 0)
			{
				if (e.KeyCode == Keys.Up)
				{
					// Marked handled so the grid does not also move its current cell.
					e.Handled = true;
					this.m_menuMoveUp.PerformClick();
				}
				else if (e.KeyCode == Keys.Down)
				{
					e.Handled = true;
					this.m_menuMoveDown.PerformClick();
				}
			}
		}

		/// <summary>
		/// Raised by the context control's Changed event. It rebuilds the controls from the group's
		/// first rule, recomputes Run and Source as the selection handler does, and enables Apply.
		/// </summary>
		private void OnContextChanged (object sender, EventArgs e)
		{
			// Rebuild the controls for the current rule
			IOutlookGroup group = GetCurrentAction();
			m_controlContext.ClearItems();
			m_controlContext.UpdateRule(group.Rules[0]);
			m_btnRun.Enabled = m_controlContext.HasAnyItems();

			OutlookItemType inputType = OutlookRule.GetIteratedType(group.Rules[0].InputType);
			bool enableIteratedSchema = group.Rules[0].Schema.EndsWith(Resources.Common_007, StringComparison.CurrentCultureIgnoreCase);
			m_menuSource.Enabled = m_btnRun.Enabled && ((inputType == OutlookItemType.Item || inputType == OutlookItemType.Folder) || enableIteratedSchema);
			SetModified(true);
		}

		private void OnChangeRuleOption (object sender, EventArgs e)
		{
			// Apply the visual status
			IOutlookGroup group = GetCurrentAction();
			if (group != null)
			{
				// Both classification bits are cleared, then one is set: index 0 adds IsFavorite,
				// index 1 adds neither and index 2 adds IsTutorial. Example: X|IsTutorial becomes
				// X|IsFavorite when 0 is chosen.
				OutlookManualFlags mask = ~(OutlookManualFlags.IsTutorial | OutlookManualFlags.IsFavorite);
				group.ManualFlags &= mask;
				if (m_comboRuleOption.SelectedIndex == 0)
					group.ManualFlags |= OutlookManualFlags.IsFavorite;
				else if (m_comboRuleOption.SelectedIndex == 2)
					group.ManualFlags |= OutlookManualFlags.IsTutorial;
			}
			SetModified(true);
		}

		private void OnClickGetMore (object sender, EventArgs e)
		{
			IOutlookGroup group = GetCurrentAction();
			// Opens the collection page with the selected schema path, or with null when nothing
			// is selected. The license state is then refreshed, and a limited license changes the
			// button text.
			OutlookSetup.GotoUrl(WebSource.Collection, null, (group != null) ? group.Rules[0].Schema : null, this.Handle);
			NativeMethods.Register(null, out m_licenseType, null);
			if (m_licenseType == LicenseType.StateLimited)
				m_btnGetMore.Text = Resources.QuickLaunchManager_001;
			// Reruns the selection handler so the panel and button states reflect the new license
			// state.
			OnSelectedItemChanged(m_grid, null);
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button m_btnHelp;
		private System.Windows.Forms.Button m_btnApply;
		private System.Windows.Forms.Button m_btnClose;
		private TordeLor.Controls.WinForms.TabbableToolStrip m_tabbableToolBar;
		private System.Windows.Forms.ToolStripButton m_menuRemove;
		private System.Windows.Forms.ToolStripButton m_menuCopy;
		private System.Windows.Forms.ToolStripSeparator m_separator;
		private System.Windows.Forms.ToolStripButton m_menuMoveDown;
		private System.Windows.Forms.ToolStripButton m_menuMoveUp;
		private System.Windows.Forms.SplitContainer m_splitContainer;
		private System.Windows.Forms.DataGridView m_grid;
		private System.Windows.Forms.Button m_btnRun;
		private System.Windows.Forms.ToolStripButton m_menuRename;
		private System.Windows.Forms.Label m_lblMessage;
		private OutlookContextControl m_controlContext;
		private System.Windows.Forms.ToolStripButton m_menuNew;
		private System.Windows.Forms.DataGridViewTextBoxColumn OutlookNameColumn;
		private System.Windows.Forms.Button m_btnGetMore;
		private System.Windows.Forms.ToolStripButton m_menuSource;
		private System.Windows.Forms.ComboBox m_comboRuleOption;

		private void InitializeComponent ()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuickLaunchManager));
			this.m_splitContainer = new System.Windows.Forms.SplitContainer();
			this.m_grid = new System.Windows.Forms.DataGridView();
			this.OutlookNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_lblMessage = new System.Windows.Forms.Label();
			this.m_controlContext = new OutlookContextControl();
			this.m_comboRuleOption = new System.Windows.Forms.ComboBox();
			this.m_btnHelp = new System.Windows.Forms.Button();
			this.m_btnApply = new System.Windows.Forms.Button();
			this.m_btnClose = new System.Windows.Forms.Button();
			this.m_btnRun = new System.Windows.Forms.Button();
			this.m_tabbableToolBar = new TordeLor.Controls.WinForms.TabbableToolStrip();
			this.m_menuNew = new System.Windows.Forms.ToolStripButton();
			this.m_menuRename = new System.Windows.Forms.ToolStripButton();
			this.m_menuCopy = new System.Windows.Forms.ToolStripButton();
			this.m_menuRemove = new System.Windows.Forms.ToolStripButton();
			this.m_separator = new System.Windows.Forms.ToolStripSeparator();
			this.m_menuMoveUp = new System.Windows.Forms.ToolStripButton();
			this.m_menuMoveDown = new System.Windows.Forms.ToolStripButton();
			this.m_menuSource = new System.Windows.Forms.ToolStripButton();
			this.m_btnGetMore = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.m_splitContainer)).BeginInit();
			this.m_splitContainer.Panel1.SuspendLayout();
			this.m_splitContainer.Panel2.SuspendLayout();
			this.m_splitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_grid)).BeginInit();
			this.m_tabbableToolBar.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_splitContainer
			// 
			resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
			// Panel1, which holds the grid, keeps its width when the form resizes, so Panel2 takes
			// up the change.
			this.m_splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.m_splitContainer.Name = "m_splitContainer";
			this.m_splitContainer.Panel1.Controls.Add(this.m_grid);
			this.m_splitContainer.Panel2.Controls.Add(this.m_lblMessage);
			this.m_splitContainer.Panel2.Controls.Add(this.m_controlContext);
			this.m_splitContainer.Panel2.Controls.Add(this.m_comboRuleOption);
			resources.ApplyResources(this.m_splitContainer.Panel2, "m_splitContainer.Panel2");
			// 
			// m_grid
			// 
			this.m_grid.AllowUserToAddRows = false;
			this.m_grid.AllowUserToDeleteRows = false;
			this.m_grid.AllowUserToResizeColumns = false;
			this.m_grid.AllowUserToResizeRows = false;
			this.m_grid.BackgroundColor = System.Drawing.SystemColors.Window;
			this.m_grid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_grid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
			this.m_grid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			this.m_grid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.m_grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.OutlookNameColumn});
			resources.ApplyResources(this.m_grid, "m_grid");
			this.m_grid.Name = "m_grid";
			this.m_grid.RowHeadersVisible = false;
			// Whole rows are selected, which SelectedRows-based handlers such as GetCurrentAction
			// and OnClickRemove depend on.
			this.m_grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.m_grid.StandardTab = true;
			this.m_grid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.OnCellBeginEdit);
			this.m_grid.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellEndEdit);
			this.m_grid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnGridKeyDown);
			// 
			// OutlookNameColumn
			// 
			this.OutlookNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			resources.ApplyResources(this.OutlookNameColumn, "OutlookNameColumn");
			this.OutlookNameColumn.Name = "OutlookNameColumn";
			// Sorting is off because the row order is the saved order.
			this.OutlookNameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// m_lblMessage
			// 
			resources.ApplyResources(this.m_lblMessage, "m_lblMessage");
			this.m_lblMessage.Name = "m_lblMessage";
			// 
			// m_controlContext
			// 
			resources.ApplyResources(this.m_controlContext, "m_controlContext");
			this.m_controlContext.Name = "m_controlContext";
			// Parameter edits in the right panel come back through Changed to OnContextChanged.
			this.m_controlContext.Changed += new System.EventHandler(this.OnContextChanged);
			// 
			// m_comboRuleOption
			// 
			resources.ApplyResources(this.m_comboRuleOption, "m_comboRuleOption");
			this.m_comboRuleOption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_comboRuleOption.FormattingEnabled = true;
			// The item order must match the indices used by OnSelectedItemChanged and
			// OnChangeRuleOption.
			this.m_comboRuleOption.Items.AddRange(new object[] {
				resources.GetString("m_comboRuleOption.Items"),
				resources.GetString("m_comboRuleOption.Items1"),
				resources.GetString("m_comboRuleOption.Items2")});
			this.m_comboRuleOption.Name = "m_comboRuleOption";
			// 
			// m_btnHelp
			// 
			resources.ApplyResources(this.m_btnHelp, "m_btnHelp");
			this.m_btnHelp.Name = "m_btnHelp";
			this.m_btnHelp.TabStop = false;
			this.m_btnHelp.UseVisualStyleBackColor = true;
			this.m_btnHelp.Click += new System.EventHandler(this.OnClickHelp);
			// 
			// m_btnApply
			// 
			resources.ApplyResources(this.m_btnApply, "m_btnApply");
			this.m_btnApply.Name = "m_btnApply";
			this.m_btnApply.UseVisualStyleBackColor = true;
			this.m_btnApply.Click += new System.EventHandler(this.OnClickApply);
			// 
			// m_btnClose
			// 
			resources.ApplyResources(this.m_btnClose, "m_btnClose");
			this.m_btnClose.Name = "m_btnClose";
			this.m_btnClose.UseVisualStyleBackColor = true;
			this.m_btnClose.Click += new System.EventHandler(this.OnClickClose);
			// 
			// m_btnRun
			// 
			resources.ApplyResources(this.m_btnRun, "m_btnRun");
			this.m_btnRun.Name = "m_btnRun";
			this.m_btnRun.UseVisualStyleBackColor = true;
			this.m_btnRun.Click += new System.EventHandler(this.OnClickRun);
			// 
			// m_tabbableToolBar
			// 
			resources.ApplyResources(this.m_tabbableToolBar, "m_tabbableToolBar");
			this.m_tabbableToolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.m_tabbableToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.m_menuNew,
				this.m_menuRename,
				this.m_menuCopy,
				this.m_menuRemove,
				this.m_separator,
				this.m_menuMoveUp,
				this.m_menuMoveDown,
				this.m_menuSource});
			this.m_tabbableToolBar.Name = "m_tabbableToolBar";
			// 
			// m_menuNew
			// 
			resources.ApplyResources(this.m_menuNew, "m_menuNew");
			this.m_menuNew.Margin = new System.Windows.Forms.Padding(0);
			this.m_menuNew.Name = "m_menuNew";
			this.m_menuNew.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
			this.m_menuNew.Click += new System.EventHandler(this.OnClickNew);
			// 
			// m_menuRename
			// 
			resources.ApplyResources(this.m_menuRename, "m_menuRename");
			this.m_menuRename.Margin = new System.Windows.Forms.Padding(0);
			this.m_menuRename.Name = "m_menuRename";
			this.m_menuRename.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
			this.m_menuRename.Click += new System.EventHandler(this.OnClickRename);
			// 
			// m_menuCopy
			// 
			resources.ApplyResources(this.m_menuCopy, "m_menuCopy");
			this.m_menuCopy.Margin = new System.Windows.Forms.Padding(0);
			this.m_menuCopy.Name = "m_menuCopy";
			this.m_menuCopy.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
			this.m_menuCopy.Click += new System.EventHandler(this.OnClickCopy);
			// 
			// m_menuRemove
			// 
			resources.ApplyResources(this.m_menuRemove, "m_menuRemove");
			this.m_menuRemove.Margin = new System.Windows.Forms.Padding(0);
			this.m_menuRemove.Name = "m_menuRemove";
			this.m_menuRemove.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
			this.m_menuRemove.Click += new System.EventHandler(this.OnClickRemove);
			// 
			// m_separator
			// 
			this.m_separator.Name = "m_separator";
			resources.ApplyResources(this.m_separator, "m_separator");
			// 
			// m_menuMoveUp
			// 
			this.m_menuMoveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.m_menuMoveUp, "m_menuMoveUp");
			this.m_menuMoveUp.Margin = new System.Windows.Forms.Padding(0);
			this.m_menuMoveUp.Name = "m_menuMoveUp";
			this.m_menuMoveUp.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
			// Up and Down share OnClickMove, which tells them apart by comparing sender with
			// m_menuMoveUp.
			this.m_menuMoveUp.Click += new System.EventHandler(this.OnClickMove);
			// 
			// m_menuMoveDown
			// 
			this.m_menuMoveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.m_menuMoveDown, "m_menuMoveDown");
			this.m_menuMoveDown.Margin = new System.Windows.Forms.Padding(0);
			this.m_menuMoveDown.Name = "m_menuMoveDown";
			this.m_menuMoveDown.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
			this.m_menuMoveDown.Click += new System.EventHandler(this.OnClickMove);
			// 
			// m_menuSource
			// 
			this.m_menuSource.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			resources.ApplyResources(this.m_menuSource, "m_menuSource");
			this.m_menuSource.Margin = new System.Windows.Forms.Padding(0);
			this.m_menuSource.Name = "m_menuSource";
			this.m_menuSource.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
			this.m_menuSource.Click += new System.EventHandler(this.OnClickSource);
			// 
			// m_btnGetMore
			// 
			resources.ApplyResources(this.m_btnGetMore, "m_btnGetMore");
			this.m_btnGetMore.Name = "m_btnGetMore";
			this.m_btnGetMore.TabStop = false;
			this.m_btnGetMore.UseVisualStyleBackColor = true;
			this.m_btnGetMore.Click += new System.EventHandler(this.OnClickGetMore);
			// 
			// QuickLaunchManager
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_splitContainer);
			this.Controls.Add(this.m_tabbableToolBar);
			// The Get More and Help buttons are added here, and the constructor removes them again
			// afterwards.
			this.Controls.Add(this.m_btnGetMore);
			this.Controls.Add(this.m_btnHelp);
			this.Controls.Add(this.m_btnRun);
			this.Controls.Add(this.m_btnApply);
			this.Controls.Add(this.m_btnClose);
			this.MinimizeBox = false;
			this.Name = "QuickLaunchManager";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.m_splitContainer.Panel1.ResumeLayout(false);
			this.m_splitContainer.Panel2.ResumeLayout(false);
			this.m_splitContainer.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_splitContainer)).EndInit();
			this.m_splitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_grid)).EndInit();
			this.m_tabbableToolBar.ResumeLayout(false);
			this.m_tabbableToolBar.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
