/*
 * A dialog for building an ordered list of file paths, shown in a single-column list view that the
 * user fills through an open-file dialog, reorders and prunes. The caller passes a
 * semicolon-separated pattern list to the constructor and can pass the starting paths and a title
 * through setters before the form loads. OnLoad turns those paths into rows. GetFilePaths reads
 * the rows back as CRLF-joined text. Toolbar buttons and keyboard shortcuts go through shared
 * handlers, and selection changes enable or disable the buttons so that moves stay within the
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Controls.WinForms;
using TordeLor.Engine;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
    internal sealed class SelectMultipleFilesForm : Form
    {
        #region Private Fields
        /// <summary>
        /// Holds the CRLF- or LF-separated starting paths from SetFilePaths, which OnLoad splits
        /// into rows.
        /// </summary>
        private string filter;
        /// <summary>
        /// Semicolon-separated file patterns from the constructor, used only to build the open-file
        /// dialog filter.
        /// </summary>
        private string filterExt;
        private string title;
        #endregion

        public SelectMultipleFilesForm(string filter = null)
        {
            this.filterExt = filter;
            InitializeComponent();
            // Images are assigned after InitializeComponent because the buttons only exist once it
            // has run.
            btnUp.Image = Utilities.GetDpiImage(Images.ImageUp16);
            btnDown.Image = Utilities.GetDpiImage(Images.ImageDown16);
            btnAdd.Image = Utilities.GetDpiImage(Images.ImageNew16);
            btnDelete.Image = Utilities.GetDpiImage(Images.ImageDelete16);
        }

        #region Public Properties
        /// <summary>
        /// Joins the rows with CRLF in their on-screen order, so the result splits back into the
        /// same list in OnLoad.
        /// </summary>
        public string GetFilePaths()
        {
            var filePaths = new List<string>();
            foreach (ListViewItem item in filePathsListView.Items)
            {
                filePaths.Add(item.Text);
            }
            return string.Join("\r\n", filePaths);
        }
        /// <summary>
        /// Takes effect only if called before the form loads, since OnLoad is the only reader of
        /// this value.
        /// </summary>
        public void SetFilePaths(string value)
        {
            this.filter = value;
        }

        public string GetTitle()
        {
            return this.title;
        }
        public void SetTitle(string value)
        {
            this.title = value;
        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            NativeMethods.Modernize(filePathsListView);

            if (filePathsListView.CheckBoxes)
            {
                // When checkboxes are on, the state images replace the default check marks: index
                // 0 for an unchecked row and index 1 for a checked one.
                filePathsListView.StateImageList = new ImageList
                {
                    ColorDepth = ColorDepth.Depth32Bit,
                    TransparentColor = Color.Transparent,
                    ImageSize = new Size(16, 16)
                };
                filePathsListView.StateImageList.Images.AddRange(new[] { Images.ImageNoSubfolders16, Images.ImageSubfolders16 });
            }

            // An empty title keeps the label text from the form's resources.
            if (!string.IsNullOrEmpty(GetTitle()))
                fileTitleLabel.Text = GetTitle();

            if (filter == null || filter.Length <= 0) return;

            filePathsListView.BeginUpdate();
            // Splitting on both characters with empty entries removed accepts CRLF or LF and skips
            // blank lines, so "a\r\n\r\nb" gives two rows.
            foreach (var filePath in filter.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                filePathsListView.Items.Add(filePath);
            filePathsListView.EndUpdate();
        }

        /// <summary>
        /// Moves the selected rows one place by swapping each row's text, tag, image, check,
        /// selection and focus with its neighbour instead of moving ListViewItem objects. The loop
        /// covers every index from the first to the last selected row, unselected ones included, so
        /// the whole span shifts. For example, with rows X,A,C,D and A and D selected, moving up
        /// gives A,C,D,X: the row just outside the span moves to its far end. The caller must make
        /// sure that neighbour exists, or the index goes out of range.
        /// </summary>
        private void SwapSelectedItems(bool up)
        {
            var indices = new int[filePathsListView.SelectedIndices.Count];
            filePathsListView.SelectedIndices.CopyTo(indices, 0);
            if (indices.Length == 0) return;

            var iStart = up ? indices[0] : indices[indices.Length - 1];
            for (var i = iStart; i != (up ? indices[indices.Length - 1] + 1 : indices[0] - 1); i = i + (up ? 1 : -1))
            {
                var itemSrc = filePathsListView.Items[i];
                var itemDest = filePathsListView.Items[i + (up ? -1 : 1)];

                var text = itemSrc.Text;
                itemSrc.Text = itemDest.Text;
                itemDest.Text = text;

                var tag = itemSrc.Tag;
                itemSrc.Tag = itemDest.Tag;
                itemDest.Tag = tag;

                var imageIndex = itemSrc.ImageIndex;
                itemSrc.ImageIndex = itemDest.ImageIndex;
                itemDest.ImageIndex = imageIndex;

                var checked_ = itemSrc.Checked;
                itemSrc.Checked = itemDest.Checked;
                itemDest.Checked = checked_;

                var selected = itemSrc.Selected;
                itemSrc.Selected = itemDest.Selected;
                itemDest.Selected = selected;

                var focused = itemSrc.Focused;
                itemSrc.Focused = itemDest.Focused;
                itemDest.Focused = focused;
            }
        }

        #region Event Handlers
        /// <summary>
        /// Relies on SelectedIndexChanged disabling the button when the last selected row is
        /// already at the bottom.
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            SwapSelectedItems(false);
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            SwapSelectedItems(true);
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            var dlgOpen = new OpenFileDialog
            {
                Multiselect = true,
                Title = string.IsNullOrEmpty(GetTitle()) ? string.Empty : GetTitle().TrimEnd(':')
            };

            // Each pattern becomes its own dialog entry whose label is the pattern itself, so
            // "*.txt;*.csv" gives "*.txt|*.txt|*.csv|*.csv".
            if (string.IsNullOrEmpty(filterExt))
            {
                dlgOpen.Filter = LGroupwareResource.LGroupware_UI_AllFilesDotDotDot + @"|*.*";
            }
            else
            {
                dlgOpen.Filter = string.Join("|", Array.ConvertAll(filterExt.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries), f => $"{f}|{f}"));
            }
            if (dlgOpen.ShowDialog() != DialogResult.OK) return;

            filePathsListView.BeginUpdate();
            // Cleared first so that, after the dialog, only the files just chosen are selected.
            filePathsListView.SelectedItems.Clear();
            foreach (var fileName in dlgOpen.FileNames)
            {
                var found = false;
                foreach (ListViewItem item in filePathsListView.Items)
                {
                    // Case-insensitive match: a path already in the list is selected instead of
                    // being added again.
                    if (string.Compare(item.Text, fileName, true) != 0) continue;
                    item.Selected = found = true;
                }
                if (!found)
                    filePathsListView.Items.Add(fileName).Selected = true;
            }
            filePathsListView.EndUpdate();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            filePathsListView.BeginUpdate();
            var si = filePathsListView.SelectedIndices;
            // Removes from the highest selected index down so that the lower indices still waiting
            // in the collection keep pointing at the right rows.
            for (var i = si.Count - 1; i >= 0; i--)
            {
                filePathsListView.Items.RemoveAt(si[i]);
            }
            filePathsListView.EndUpdate();
        }

        private void filePathListView_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Delete:
                    btnDelete.PerformClick();
                    break;
                // Marked handled so the list view does not also move its own focus; the move goes
                // through the button's Click so it uses the same path as the toolbar.
                case Keys.Up | Keys.Control:
                    e.Handled = true;
                    if (btnUp.Visible)
                        btnUp.PerformClick();
                    break;
                case Keys.Down | Keys.Control:
                    e.Handled = true;
                    if (btnDown.Visible)
                        btnDown.PerformClick();
                    break;
                case Keys.A | Keys.Control:
                    e.Handled = true;
                    foreach (ListViewItem item in filePathsListView.Items)
                        item.Selected = true;
                    break;
            }
        }

        private void filePathListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            var indices = filePathsListView.SelectedIndices;
            if (indices.Count > 0)
            {
                // Up is enabled only if the first selected row has a row above it, and Down only
                // if the last selected row is not the final row, which keeps the neighbour access
                // in SwapSelectedItems in range.
                btnUp.Enabled = indices[0] > 0;
                btnDown.Enabled = indices[indices.Count - 1] < filePathsListView.Items.Count - 1;
                btnDelete.Enabled = true;
            }
            else
            {
                btnDelete.Enabled = btnUp.Enabled = btnDown.Enabled = false;
            }
        }

        private void filePathListView_ClientSizeChanged(object sender, EventArgs e)
        {
            NativeMethods.HideHScrollbar(filePathsListView);

            var size = filePathsListView.ClientSize;
            // Sizes the only column to fill the client width, less a small margin, so no
            // horizontal scrollbar appears.
            columnHeader1.Width = size.Width - 2;
        }
        #endregion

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

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components;
        private TabbableToolStrip toolStrip;
        private ToolStripLabel fileTitleLabel;
        private ToolStripButton btnDelete;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton btnDown;
        private ToolStripButton btnUp;
        private Button btnOk;
        private Button btnCancel;
        private ToolStripButton btnAdd;
        private ListView filePathsListView;
        private ColumnHeader columnHeader1;

        /// <summary>
        /// The OK and Cancel buttons close the form through their DialogResult values, and Escape
        /// maps to Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectMultipleFilesForm));
            btnOk = new Button();
            btnCancel = new Button();
            toolStrip = new TabbableToolStrip();
            fileTitleLabel = new ToolStripLabel();
            btnDown = new ToolStripButton();
            btnUp = new ToolStripButton();
            toolStripSeparator1 = new ToolStripSeparator();
            btnDelete = new ToolStripButton();
            btnAdd = new ToolStripButton();
            filePathsListView = new ListView();
            columnHeader1 = new ColumnHeader();
            toolStrip.SuspendLayout();
            SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(btnOk, "btnOk");
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Name = "btnOk";
            btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Name = "btnCancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // toolStrip
            // 
            resources.ApplyResources(toolStrip, "toolStrip");
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip.Items.AddRange(new ToolStripItem[] { fileTitleLabel, btnDown, btnUp, toolStripSeparator1, btnDelete, btnAdd });
            toolStrip.Name = "toolStrip";
            // 
            // fileTitleLabel
            // 
            resources.ApplyResources(fileTitleLabel, "fileTitleLabel");
            fileTitleLabel.DoubleClickEnabled = true;
            fileTitleLabel.Margin = new Padding(0);
            fileTitleLabel.Name = "fileTitleLabel";
            fileTitleLabel.Overflow = ToolStripItemOverflow.Never;
            fileTitleLabel.Padding = new Padding(0, 0, 0, 4);
            // 
            // btnDown
            // 
            resources.ApplyResources(btnDown, "btnDown");
            btnDown.Alignment = ToolStripItemAlignment.Right;
            btnDown.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnDown.DoubleClickEnabled = true;
            btnDown.Margin = new Padding(0);
            btnDown.Name = "btnDown";
            btnDown.Padding = new Padding(0, 0, 0, 4);
            btnDown.Click += btnDown_Click;
            // 
            // btnUp
            // 
            resources.ApplyResources(btnUp, "btnUp");
            btnUp.Alignment = ToolStripItemAlignment.Right;
            btnUp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnUp.DoubleClickEnabled = true;
            btnUp.Margin = new Padding(0);
            btnUp.Name = "btnUp";
            btnUp.Padding = new Padding(0, 0, 0, 4);
            btnUp.Click += btnUp_Click;
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
            toolStripSeparator1.Alignment = ToolStripItemAlignment.Right;
            toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // btnDelete
            // 
            resources.ApplyResources(btnDelete, "btnDelete");
            btnDelete.Alignment = ToolStripItemAlignment.Right;
            btnDelete.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnDelete.DoubleClickEnabled = true;
            btnDelete.Margin = new Padding(0);
            btnDelete.Name = "btnDelete";
            btnDelete.Padding = new Padding(0, 0, 0, 4);
            btnDelete.Click += btnDelete_Click;
            // 
            // btnAdd
            // 
            resources.ApplyResources(btnAdd, "btnAdd");
            btnAdd.Alignment = ToolStripItemAlignment.Right;
            btnAdd.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnAdd.DoubleClickEnabled = true;
            btnAdd.Name = "btnAdd";
            btnAdd.Padding = new Padding(0, 0, 0, 4);
            btnAdd.Click += btnAdd_Click;
            // 
            // filePathsListView
            // 
            resources.ApplyResources(filePathsListView, "filePathsListView");
            filePathsListView.Columns.AddRange(new[] { columnHeader1 });
            filePathsListView.FullRowSelect = true;
            filePathsListView.HeaderStyle = ColumnHeaderStyle.None;
            filePathsListView.HideSelection = false;
            filePathsListView.Name = "filePathsListView";
            filePathsListView.ShowItemToolTips = true;
            filePathsListView.UseCompatibleStateImageBehavior = false;
            filePathsListView.View = View.Details;
            filePathsListView.SelectedIndexChanged += filePathListView_SelectedIndexChanged;
            filePathsListView.ClientSizeChanged += filePathListView_ClientSizeChanged;
            filePathsListView.KeyDown += filePathListView_KeyDown;
            // 
            // columnHeader1
            // 
            resources.ApplyResources(columnHeader1, "columnHeader1");
            // 
            // SelectMultipleFilesForm
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            Controls.Add(filePathsListView);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            Controls.Add(toolStrip);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SelectMultipleFilesForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Show;
            toolStrip.ResumeLayout(false);
            toolStrip.PerformLayout();
            ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Orders rows by their text, ignoring case.
        /// </summary>
        private sealed class ListViewItemComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                return string.Compare(((ListViewItem)x).Text, ((ListViewItem)y).Text, true);
            }
        }
    }
}
