/*
 * Shows the progress of a running operation: a primary progress bar plus any extra bars in a table
 * layout, a status message panel, and a tabbed output area with written text, a grid and a table
 * text. Initialize resets everything. CreateProgress first hands out the designer's primary bar
 * and then stacks new bars. WriteInfo appends text and reveals the output tabs. Stop records the
 * final outcome on the status panel and the bars. Layout changes that alter the needed height are
 * reported through SuggestResize, and the toolstrip handlers copy or save the output.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.IO;

using TordeLor.Common;
using TordeLor.Engine;

namespace TordeLor.Controls.WinForms
{
	public class ProgressControl : UserControl
	{
		private String mHeader = null;
		/// <summary>
		/// Designer height of the tab control, captured before its pages are cleared; passed to
		/// SuggestResize when output first becomes visible.
		/// </summary>
		private int mTabsHeight;
		
		/// <summary>
		/// The argument is a height change: positive to grow, negative to shrink.
		/// </summary>
		public event Action<int> SuggestResize;
		
		public ProgressControl()
		{
			InitializeComponent();

			mTabsHeight = tcOutput.Height;
			
			// Design-time rows and tab pages are removed; WriteInfo reinserts the written tab on
			// demand.
			tlpCenter.RowStyles.Clear();
			tcOutput.TabPages.Clear();

			imageList.Images.Add(Images.ImageError16);
			
			mToolStripButtonWrapWritten.Image = mToolStripButtonWrapTable.Image = Images.ImageWrap16;
			mToolStripButtonSaveWritten.Image = mToolStripButtonSaveGrid.Image = Images.ImageSave16;
			mToolStripMenuItemCopy.Image = mToolStripButtonCopyGrid.Image = mToolStripButtonCopyWritten.Image = mToolStripButtonCopyTable.Image = Images.ImageCopy16;

			// Kept so Initialize can restore the designer's header text.
			mHeader = statusBar.Header;
		}

		public StatusControl Status { get { return statusControl; } }

		public void Initialize(bool keepInfo = false)
		{
			Status.Set(null, InfoType.None, null);

			// A Tag pointing at this control marks the primary bar as unclaimed, so the next
			// CreateProgress reuses it.
			statusBar.Tag = this;
			statusBar.Header = mHeader;
			statusBar.Footer = null;
			statusBar.Maximum = statusBar.Value = 0;

			// Stops before index 0, which holds the primary bar placed at cell 0,0, and removes
			// only the extra bars; it walks backwards so removals don't shift pending indices.
			for(int i = tlpCenter.Controls.Count - 1; i > 0; i--)
				tlpCenter.Controls.RemoveAt(i);

			if(!keepInfo)
			{
				tcOutput.Visible = false;
				tcOutput.TabPages.Clear();

				dgvOutput.Columns.Clear();

				tbOutput.Text = null;
			}
		}

		/// <summary>
		/// The separator goes after the text, then a newline: WriteInfo("a", ";") appends "a;" and
		/// a line break. Only the call that makes the hidden tabs visible raises SuggestResize.
		/// </summary>
		public void WriteInfo(String text, String separator)
		{
			ClipboardHelper.InvokeSafe(this, delegate 
			{
				if(!tcOutput.TabPages.Contains(tpWritten))
				{
					tcOutput.TabPages.Insert(0, tpWritten);
					if(!tcOutput.Visible)
					{
						tcOutput.Visible = true;
						if(SuggestResize != null)
							SuggestResize(mTabsHeight);
					}
				}

				tbOutput.AppendText(text);

				if(separator != null)
					tbOutput.AppendText(separator);

				tbOutput.AppendText(System.Environment.NewLine);
			});
		}

		public void Stop(Exception exception)
		{
			// Non-Fill columns keep their current auto-sized width: the width is read, the mode
			// set to NotSet, and the width written back.
			if(tcOutput.TabPages.Contains(tpGrid))			// restore widths
				foreach(DataGridViewColumn c in dgvOutput.Columns)
					if(c.AutoSizeMode != DataGridViewAutoSizeColumnMode.Fill)
					{
						int w = c.Width;
						c.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
						c.Width = w;
					}

			String messageText, exceptionText = null;
			InfoType type;
			ErrorObject.Exception e;

			// An interrupted ErrorObject.Exception gives a warning without details, any other
			// exception gives an error with its full text, and null gives information.
			if(exception != null)
				if((e = exception as ErrorObject.Exception) != null && e.Type == ErrorObject.ExceptionType.Interrupted)
				{
					messageText = Resources2.Hercules_Task_OperationInterrupted;
					type = InfoType.Warning;
				}
				else
				{
					messageText = Resources2.Hercules_Task_OperationFailed;
					type = InfoType.Error;
					exceptionText = e != null ? e.ToString() : Utilities.GetFullExceptionText(exception, true);
				}
			else
			{
				messageText = Resources2.Hercules_Task_OperationCompleted;
				type = InfoType.Information;
			}

			Status.Set(messageText, type, exceptionText);
			
			// Bars whose Maximum is 0 are set to 1/1 on success or 0/1 otherwise; bars with a
			// range keep their values, but on success lose their header.
			ProgressControlInfo info = new ProgressControlInfo() { Maximum = 1, Value = (type == InfoType.Information) ? 1 : 0 };
			foreach(Control c in tlpCenter.Controls)
				if(c is SingleProgressControl)
					if((c as SingleProgressControl).Maximum == 0)
						(c as SingleProgressControl).SetInfo(info);
					else if(type == InfoType.Information)
						(c as SingleProgressControl).Header = null;

			// The taskbar error state is set only when the top-level control is a Form.
			if(type == InfoType.Error && this.TopLevelControl is Form)
				NativeMethods.SetTaskbarProgress(this.TopLevelControl as Form, true);
		}

		/// <summary>
		/// The first call after Initialize returns the primary bar and clears its Tag; later calls
		/// add a new bar in an auto-sized row. The bar is returned at once while SetInfo goes
		/// through InvokeSafe.
		/// </summary>
		public SingleProgressControl CreateProgress(ProgressControlInfo info)
		{
			SingleProgressControl progressControl;
			if(statusBar.Tag is ProgressControl)
			{
				progressControl = statusBar;
				ClipboardHelper.InvokeSafe(this, ReleasePrimaryProgress);
			}
			else
			{
				progressControl = new SingleProgressControl() { Dock = DockStyle.Top };
				ClipboardHelper.InvokeSafe(this, delegate
				{
					tlpCenter.Controls.Add(progressControl);
					tlpCenter.RowStyles.Add(new RowStyle(SizeType.AutoSize));
				});
			}

			ClipboardHelper.InvokeSafe(this, delegate { progressControl.SetInfo(info); });
			return progressControl;
		}

		#region output

		/// <summary>
		/// A null or empty sep means file mode: the current culture's list separator is used and
		/// cells are quoted. The last column is left out of both header and rows: with 3 columns,
		/// only columns 0 and 1 are written, joined by one separator. Each row starts with a
		/// newline, so there is no trailing one.
		/// </summary>
		private String GenerateSvDataString(String sep)
		{
			bool quote = String.IsNullOrEmpty(sep);
			if(quote) sep = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;

			StringBuilder sb = new StringBuilder();
			
			for(int i = 0; i < dgvOutput.ColumnCount - 1; i++)
			{
				String text = dgvOutput.Columns[i].HeaderText;
				sb.Append(quote ? (GenerateSvDataStringCell(text, sep)) : text);
				if(i < dgvOutput.ColumnCount - 2)
					sb.Append(sep);
			}

			for(int y = 0; y < dgvOutput.RowCount; y++)
			{
				sb.Append(System.Environment.NewLine);

				for(int i = 0; i < dgvOutput.ColumnCount; i++)
					if(i < dgvOutput.ColumnCount - 1)
					{
						String text = (String) dgvOutput[i, y].Value;
						sb.Append(quote ? (GenerateSvDataStringCell(text, sep)) : text);
						if(i < dgvOutput.ColumnCount - 2)
							sb.Append(sep);
					}
			}

			return sb.ToString();
		}

		/// <summary>
		/// A cell is quoted when it holds a double quote or the separator, with inner quotes
		/// doubled: a"b becomes "a""b".
		/// </summary>
		private String GenerateSvDataStringCell(String text, String sep)
		{
			if(text.IndexOf('"') >= 0 || text.Contains(sep))
				text = '"' + text.Replace("\"", "\"\"") + '"';

			return text;
		}

		#endregion

		#region toolstrip

		private void OnToolStripMenuItemWrapWrittenCheckedChanged(object sender, EventArgs e)
		{
			tbOutput.WordWrap = mToolStripButtonWrapWritten.Checked;
		}

		private void OnToolStripMenuItemCopyWrittenClick(object sender, EventArgs e)
		{
			ClipboardHelper.SetText(tbOutput.Text);
		}

		private void OnToolStripMenuItemWrapTableCheckedChanged(object sender, EventArgs e)
		{
			tbTable.WordWrap = mToolStripButtonWrapTable.Checked;
		}

		private void OnCopyTableClick(object sender, EventArgs e)
		{
			ClipboardHelper.SetText(tbTable.Text);
		}

		private void OnSaveWrittenClick(object sender, EventArgs e)
		{
			// Written with File.WriteAllText's default encoding, whereas the grid save passes
			// Encoding.UTF8, which adds a byte order mark.
			SaveFileDialog dialog = new SaveFileDialog() { Filter = "SpreadSheets|*.csv|Text|*.txt" };

			if(DialogResult.OK == dialog.ShowDialog(this))
				try
				{
					File.WriteAllText(dialog.FileName, tbOutput.Text);
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.Message, ex.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
		}

		private void OnCopyGridClick(object sender, EventArgs e)
		{
			// Tab-separated and unquoted, for pasting.
			ClipboardHelper.SetText(GenerateSvDataString("\t"));
		}

		private void OnSaveGridClick(object sender, EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog() { Filter = "SpreadSheets|*.csv" };

			if(DialogResult.OK == dialog.ShowDialog(this))
				try
				{
					File.WriteAllText(dialog.FileName, GenerateSvDataString(null), Encoding.UTF8);
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.Message, ex.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
		}

		#endregion

		private void OnTableMouseClick(object sender, MouseEventArgs e)
		{
			// A left click on empty grid area clears the selection.
			DataGridView.HitTestInfo info = dgvOutput.HitTest(e.X, e.Y);

			if(info.Type == DataGridViewHitTestType.None)
				if(e.Button == MouseButtons.Left)
					dgvOutput.ClearSelection();
		}

		private void OnTableLeave(object sender, System.EventArgs e)
		{
			dgvOutput.ClearSelection();
		}

		private void selectAllToolStripMenuItemClick(object sender, EventArgs e)
		{
			dgvOutput.SelectAll();
		}

		private void copyToolStripMenuItemClick(object sender, EventArgs e)
		{
			ClipboardHelper.SetData(dgvOutput.GetClipboardContent());
		}

		/// <summary>
		/// Hooked to tbOutput's KeyDown, so sender is that text box.
		/// </summary>
		private void OnTableKeyDown(object sender, KeyEventArgs e)
		{
			if(e.Control && e.KeyCode == Keys.A)
				((TextBoxBase)sender).SelectAll();
		}

		private void OnStatusBarVisibleChanged(object sender, EventArgs e)
		{
			// The status panel's height is suggested as growth when shown and as shrinkage when
			// hidden.
			if(SuggestResize != null)
				SuggestResize(Status.Visible ? Status.Height : -Status.Height);
		}
		
		protected override void Dispose(bool disposing)
		{
			if(disposing)
				if(components != null)
					components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Clearing the Tag keeps CreateProgress from handing out the primary bar again until
		/// Initialize sets it back.
		/// </summary>
		void ReleasePrimaryProgress()
		{
			statusBar.Tag = null;
		}

		#region designer

		private IContainer components;
		private Panel pnlMain;
		private TableLayoutPanel tlpCenter;
		private SingleProgressControl statusBar;
		private StatusControl statusControl;
		private TextBox tbOutput;
		private TabbableToolStrip tsWritten;
		private ToolStripButton mToolStripButtonCopyWritten;
		private ToolStripButton mToolStripButtonSaveWritten;
		private TabControl tcOutput;
		private TabPage tpWritten;
		private TabPage tpGrid;
		private DataGridView dgvOutput;
		private TabbableToolStrip tsGrid;
		private ToolStripButton mToolStripButtonCopyGrid;
		private ToolStripButton mToolStripButtonSaveGrid;
		private ContextMenuStrip cmsGrid;
		private ToolStripMenuItem mToolStripMenuItemCopy;
		private ToolStripMenuItem mToolStripMenuItemSelectAll;
		private ToolStripButton mToolStripButtonWrapWritten;
		private TabPage tpTable;
		private TextBox tbTable;
		private TabbableToolStrip tsTable;
		private ToolStripButton mToolStripButtonCopyTable;
		private ToolStripButton mToolStripButtonWrapTable;
		private ImageList imageList;

		/// <summary>
		/// Places statusBar at cell 0,0 of tlpCenter, which the removal loop in Initialize relies
		/// on.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressControl));
			pnlMain = new Panel();
			tcOutput = new TabControl();
			tpWritten = new TabPage();
			tbOutput = new TextBox();
			tsWritten = new TabbableToolStrip();
			mToolStripButtonCopyWritten = new ToolStripButton();
			mToolStripButtonSaveWritten = new ToolStripButton();
			mToolStripButtonWrapWritten = new ToolStripButton();
			tpGrid = new TabPage();
			dgvOutput = new DataGridView();
			cmsGrid = new ContextMenuStrip(components);
			mToolStripMenuItemCopy = new ToolStripMenuItem();
			mToolStripMenuItemSelectAll = new ToolStripMenuItem();
			tsGrid = new TabbableToolStrip();
			mToolStripButtonCopyGrid = new ToolStripButton();
			mToolStripButtonSaveGrid = new ToolStripButton();
			tpTable = new TabPage();
			tbTable = new TextBox();
			tsTable = new TabbableToolStrip();
			mToolStripButtonCopyTable = new ToolStripButton();
			mToolStripButtonWrapTable = new ToolStripButton();
			imageList = new ImageList(components);
			tlpCenter = new TableLayoutPanel();
			statusBar = new SingleProgressControl();
			statusControl = new StatusControl();
			pnlMain.SuspendLayout();
			tcOutput.SuspendLayout();
			tpWritten.SuspendLayout();
			tsWritten.SuspendLayout();
			tpGrid.SuspendLayout();
			((ISupportInitialize)dgvOutput).BeginInit();
			cmsGrid.SuspendLayout();
			tsGrid.SuspendLayout();
			tpTable.SuspendLayout();
			tsTable.SuspendLayout();
			tlpCenter.SuspendLayout();
			SuspendLayout();

			resources.ApplyResources(pnlMain, "pnlMain");
			pnlMain.Controls.Add(tcOutput);
			pnlMain.Controls.Add(tlpCenter);
			pnlMain.Name = "pnlMain";

			tcOutput.Controls.Add(tpWritten);
			tcOutput.Controls.Add(tpGrid);
			tcOutput.Controls.Add(tpTable);
			resources.ApplyResources(tcOutput, "tcOutput");
			tcOutput.ImageList = imageList;
			tcOutput.Name = "tcOutput";
			tcOutput.SelectedIndex = 0;

			tpWritten.Controls.Add(tbOutput);
			tpWritten.Controls.Add(tsWritten);
			resources.ApplyResources(tpWritten, "tpWritten");
			tpWritten.Name = "tpWritten";
			tpWritten.UseVisualStyleBackColor = true;

			tbOutput.BackColor = SystemColors.Window;
			resources.ApplyResources(tbOutput, "tbOutput");
			tbOutput.Name = "tbOutput";
			tbOutput.ReadOnly = true;
			tbOutput.KeyDown += new KeyEventHandler(OnTableKeyDown);

			resources.ApplyResources(tsWritten, "tsWritten");
			tsWritten.GripStyle = ToolStripGripStyle.Hidden;
			tsWritten.Items.AddRange(new ToolStripItem[] {
				mToolStripButtonCopyWritten,
				mToolStripButtonSaveWritten,
				mToolStripButtonWrapWritten});
			tsWritten.Name = "tsWritten";

			mToolStripButtonCopyWritten.Alignment = ToolStripItemAlignment.Right;
			resources.ApplyResources(mToolStripButtonCopyWritten, "mToolStripButtonCopyWritten");
			mToolStripButtonCopyWritten.Name = "mToolStripButtonCopyWritten";
			mToolStripButtonCopyWritten.Padding = new Padding(0, 0, 0, 4);
			mToolStripButtonCopyWritten.Click += new EventHandler(OnToolStripMenuItemCopyWrittenClick);

			mToolStripButtonSaveWritten.Alignment = ToolStripItemAlignment.Right;
			resources.ApplyResources(mToolStripButtonSaveWritten, "mToolStripButtonSaveWritten");
			mToolStripButtonSaveWritten.Name = "mToolStripButtonSaveWritten";
			mToolStripButtonSaveWritten.Padding = new Padding(0, 0, 0, 4);
			mToolStripButtonSaveWritten.Click += new EventHandler(OnSaveWrittenClick);

			mToolStripButtonWrapWritten.CheckOnClick = true;
			resources.ApplyResources(mToolStripButtonWrapWritten, "mToolStripButtonWrapWritten");
			mToolStripButtonWrapWritten.Name = "mToolStripButtonWrapWritten";
			mToolStripButtonWrapWritten.CheckedChanged += new EventHandler(OnToolStripMenuItemWrapWrittenCheckedChanged);

			tpGrid.Controls.Add(dgvOutput);
			tpGrid.Controls.Add(tsGrid);
			resources.ApplyResources(tpGrid, "tpGrid");
			tpGrid.Name = "tpGrid";
			tpGrid.UseVisualStyleBackColor = true;

			dgvOutput.AllowUserToAddRows = false;
			dgvOutput.AllowUserToDeleteRows = false;
			dgvOutput.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			dgvOutput.BackgroundColor = SystemColors.Window;
			dgvOutput.BorderStyle = BorderStyle.Fixed3D;
			dgvOutput.CellBorderStyle = DataGridViewCellBorderStyle.None;
			dgvOutput.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			dgvOutput.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
			resources.ApplyResources(dgvOutput, "dgvOutput");
			dgvOutput.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			dgvOutput.ContextMenuStrip = cmsGrid;
			dgvOutput.Name = "dgvOutput";
			dgvOutput.ReadOnly = true;
			dgvOutput.RowHeadersVisible = false;
			dgvOutput.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dgvOutput.StandardTab = true;
			dgvOutput.Leave += new EventHandler(OnTableLeave);
			dgvOutput.MouseClick += new MouseEventHandler(OnTableMouseClick);

			cmsGrid.Items.AddRange(new ToolStripItem[] {
				mToolStripMenuItemCopy,
				mToolStripMenuItemSelectAll});
			cmsGrid.Name = "cmsGrid";
			resources.ApplyResources(cmsGrid, "cmsGrid");

			mToolStripMenuItemCopy.Name = "mToolStripMenuItemCopy";
			resources.ApplyResources(mToolStripMenuItemCopy, "mToolStripMenuItemCopy");
			mToolStripMenuItemCopy.Click += new EventHandler(copyToolStripMenuItemClick);

			mToolStripMenuItemSelectAll.Name = "mToolStripMenuItemSelectAll";
			resources.ApplyResources(mToolStripMenuItemSelectAll, "mToolStripMenuItemSelectAll");
			mToolStripMenuItemSelectAll.Click += new EventHandler(selectAllToolStripMenuItemClick);

			resources.ApplyResources(tsGrid, "tsGrid");
			tsGrid.GripStyle = ToolStripGripStyle.Hidden;
			tsGrid.Items.AddRange(new ToolStripItem[] {
				mToolStripButtonCopyGrid,
				mToolStripButtonSaveGrid});
			tsGrid.Name = "tsGrid";

			mToolStripButtonCopyGrid.Alignment = ToolStripItemAlignment.Right;
			resources.ApplyResources(mToolStripButtonCopyGrid, "mToolStripButtonCopyGrid");
			mToolStripButtonCopyGrid.Name = "mToolStripButtonCopyGrid";
			mToolStripButtonCopyGrid.Padding = new Padding(0, 0, 0, 4);
			mToolStripButtonCopyGrid.Click += new EventHandler(OnCopyGridClick);

			mToolStripButtonSaveGrid.Alignment = ToolStripItemAlignment.Right;
			resources.ApplyResources(mToolStripButtonSaveGrid, "mToolStripButtonSaveGrid");
			mToolStripButtonSaveGrid.Name = "mToolStripButtonSaveGrid";
			mToolStripButtonSaveGrid.Padding = new Padding(0, 0, 0, 4);
			mToolStripButtonSaveGrid.Click += new EventHandler(OnSaveGridClick);

			tpTable.Controls.Add(tbTable);
			tpTable.Controls.Add(tsTable);
			resources.ApplyResources(tpTable, "tpTable");
			tpTable.Name = "tpTable";
			tpTable.UseVisualStyleBackColor = true;

			tbTable.BackColor = SystemColors.Window;
			resources.ApplyResources(tbTable, "tbTable");
			tbTable.Name = "tbTable";
			tbTable.ReadOnly = true;

			resources.ApplyResources(tsTable, "tsTable");
			tsTable.GripStyle = ToolStripGripStyle.Hidden;
			tsTable.Items.AddRange(new ToolStripItem[] {
				mToolStripButtonCopyTable,
				mToolStripButtonWrapTable});
			tsTable.Name = "tsTable";

			mToolStripButtonCopyTable.Alignment = ToolStripItemAlignment.Right;
			resources.ApplyResources(mToolStripButtonCopyTable, "mToolStripButtonCopyTable");
			mToolStripButtonCopyTable.Name = "mToolStripButtonCopyTable";
			mToolStripButtonCopyTable.Padding = new Padding(0, 0, 0, 4);
			mToolStripButtonCopyTable.Click += new EventHandler(OnCopyTableClick);

			mToolStripButtonWrapTable.CheckOnClick = true;
			resources.ApplyResources(mToolStripButtonWrapTable, "mToolStripButtonWrapTable");
			mToolStripButtonWrapTable.Name = "mToolStripButtonWrapTable";
			mToolStripButtonWrapTable.CheckedChanged += new EventHandler(OnToolStripMenuItemWrapTableCheckedChanged);

			imageList.ColorDepth = ColorDepth.Depth32Bit;
			resources.ApplyResources(imageList, "imageList");
			imageList.TransparentColor = Color.Transparent;

			resources.ApplyResources(tlpCenter, "tlpCenter");
			tlpCenter.Controls.Add(statusBar, 0, 0);
			tlpCenter.Name = "tlpCenter";

			resources.ApplyResources(statusBar, "statusBar");
			statusBar.IsPrimary = true;
			statusBar.Maximum = new decimal(new int[] { 0, 0, 0, 0 });
			statusBar.Name = "statusBar";
			statusBar.Value = new decimal(new int[] { 0, 0, 0, 0 });

			statusControl.BackColor = SystemColors.Info;
			statusControl.BorderStyle = BorderStyle.FixedSingle;
			resources.ApplyResources(statusControl, "statusControl");
			statusControl.ForeColor = SystemColors.InfoText;
			statusControl.Name = "statusControl";
			statusControl.StatusType = InfoType.None;
			statusControl.VisibleChanged += new EventHandler(OnStatusBarVisibleChanged);

			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(pnlMain);
			Controls.Add(statusControl);
			Name = "ProgressControl";

			pnlMain.ResumeLayout(false);
			pnlMain.PerformLayout();
			tcOutput.ResumeLayout(false);
			tpWritten.ResumeLayout(false);
			tpWritten.PerformLayout();
			tsWritten.ResumeLayout(false);
			tsWritten.PerformLayout();
			tpGrid.ResumeLayout(false);
			tpGrid.PerformLayout();
			((ISupportInitialize)dgvOutput).EndInit();
			cmsGrid.ResumeLayout(false);
			tsGrid.ResumeLayout(false);
			tsGrid.PerformLayout();
			tpTable.ResumeLayout(false);
			tpTable.PerformLayout();
			tsTable.ResumeLayout(false);
			tsTable.PerformLayout();
			tlpCenter.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion
	}
}
