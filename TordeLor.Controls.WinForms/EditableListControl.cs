/*
 * Shows a list of named items with a toolbar to add, delete and reorder them, and keyboard
 * shortcuts that press the same buttons. Each entry is a DataItem whose Id is displayed and whose
 * Value carries an optional object; Initialize fills the list, and Items, Objects and
 * SelectedItems read it back. Adding asks the overridable AddItem for a name and falls back to a
 * text dialog shared by every instance. Each selection change runs UpdateUI, which sets the
 * buttons and raises SelectionChanged; adds, deletes and moves raise ItemsChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TordeLor.Common;

namespace TordeLor.Controls.WinForms {
    [DefaultEvent("ItemsChanged")]
    public partial class EditableListControl : UserControl {
        /// <summary>
        /// Static, so one dialog is created lazily and reused by all instances. Its font comes from
        /// whichever control asks first, and its Value keeps the last entered text between uses.
        /// </summary>
        private static EditValueForm _editForm;

        private IContainer components;
        private ToolStripButton _btnDown;
        private ToolStripButton _btnUp;
        private ToolStripSeparator _toolbarSeparator2;
        private ToolStripLabel _lblHeader;
        private ToolStripButton _btnEdit;
        private TabbableToolStrip _toolStrip;
        private ToolStripButton _btnDelete;
        private ToolStripButton _btnAdd;
        private ListBox _listBox;

        public event EventHandler SelectionChanged;

        public EditableListControl() {
            InitializeComponent();
        }

        /// <summary>
        /// An event fired when list items are added/deleted/moved.
        /// </summary>
        public event EventHandler<ItemsChangedEventArgs> ItemsChanged;

        [Category("Appearance"), Localizable(true)]
        public string Header {
            get { return _lblHeader.Text; }
            set { _lblHeader.Text = value; }
        }

        [Category("Behaviour"), DefaultValue(true)]
        public bool AllowReorder {
            get { return _btnUp.Visible; }
            set { _btnUp.Visible = _btnDown.Visible = _toolbarSeparator2.Visible = value; }
        }

        [Category("Behaviour"), DefaultValue(true)]
        public bool AllowRename {
            get { return _btnEdit.Visible; }
            set { _btnEdit.Visible = value; }
        }

        [Category("Behaviour"), DefaultValue(false)]
        public bool Sorted {
            get { return _listBox.Sorted; }
            set { _listBox.Sorted = value; }
        }

        private EditValueForm GetForm() {
            if(_editForm == null) {
                var frm = new EditValueForm();
                frm.Font = Font;
                _editForm = frm;
            }
            return _editForm;
        }

        public string[] Items {
            get {
                var names = new string[_listBox.Items.Count];
                for(int i = 0; i < _listBox.Items.Count; i++) {
                    names[i] = ((DataItem)_listBox.Items[i]).Id;
                }
                return names;
            }
        }

        public object[] Objects {
            get {
                var objects = new object[_listBox.Items.Count];
                for(int i = 0; i < _listBox.Items.Count; i++) {
                    objects[i] = ((DataItem)_listBox.Items[i]).Value;
                }
                return objects;
            }
        }

        public string[] SelectedItems {
            get {
                var names = new string[_listBox.SelectedItems.Count];
                for(int i = 0; i < _listBox.SelectedItems.Count; i++) {
                    names[i] = ((DataItem)_listBox.SelectedItems[i]).Id;
                }
                return names;
            }
        }

        /// <summary>
        /// Replaces the whole list without raising ItemsChanged. names may be null only when
        /// objects is null, which leaves the list empty; otherwise objects must match names in
        /// length, pairing objects[i] with names[i].
        /// </summary>
        public void Initialize(string[] names, object[] objects) {
            if(objects != null && names == null)
                throw new ArgumentNullException(Resources.EditableListControl_Initialize_Names_cannot_be_null_when_used_with_objects);
            if(objects != null && objects.Length != names.Length)
                throw new ArgumentException(Resources.EditableListControl_Initialize_Length_of_objects_must_be_same_as_names, Resources.objects);

            _listBox.Items.Clear();
            if(null != names) {
                for(int i = 0; i < names.Length; i++) {
                    var item = new DataItem { Id = names[i] };
                    if(objects != null) item.Value = objects[i];
                    _listBox.Items.Add(item);
                }
            }
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            UpdateUI();
        }

        /// <summary>
        /// Subclasses return false to cancel an add, or true with a name to add that name directly.
        /// This default returns true with a null name, which makes the Add button prompt with the
        /// shared text dialog.
        /// </summary>
        protected virtual bool AddItem(out string item) {
            item = null;
            return true;
        }

        /// <summary>
        /// Edit needs exactly one selected item. Up is enabled when the first selected index is
        /// above 0, and Down when the last is below the final index: with five items and indices 0
        /// and 2 selected, only Down is enabled.
        /// </summary>
        private void UpdateUI() {
            _btnEdit.Enabled = _listBox.SelectedIndices.Count == 1;
            if(_listBox.SelectedIndices.Count > 0) {
                _btnDelete.Enabled = true;
                _btnUp.Enabled = _listBox.SelectedIndices[0] > 0;
                _btnDown.Enabled = _listBox.SelectedIndices[_listBox.SelectedIndices.Count - 1] < _listBox.Items.Count - 1;
            } else _btnDelete.Enabled = _btnUp.Enabled = _btnDown.Enabled = false;
            if(SelectionChanged != null) SelectionChanged(this, null);
        }

        /// <summary>
        /// Moves each selected item one step, walking from the end it moves toward so a moved item
        /// is not visited again. Index 0 never moves up and the last index never moves down. Up
        /// with A B C D and B, C selected: i=1 gives B A C D, then i=2 gives B C A D.
        /// </summary>
        private void ReorderSelectedItems(bool up) {
            for(int i = up ? 1 : _listBox.Items.Count - 2; i != (up ? _listBox.Items.Count : -1); i += up ? 1 : -1) {
                object item = _listBox.Items[i];
                if(_listBox.GetSelected(i)) {
                    _listBox.Items.RemoveAt(i);
                    _listBox.Items.Insert(i + (up ? -1 : 1), item);
                    // The removed item lost its selection, so it is selected again at its new
                    // index.
                    _listBox.SetSelected(i + (up ? -1 : 1), true);
                }
            }
            if(ItemsChanged != null) ItemsChanged(this, new ItemsChangedEventArgs(ItemsChangedType.Moved, null));
        }

        /// <summary>
        /// A non-null name is matched case-insensitively against existing Ids; a match is only
        /// selected, not added again, and no event fires. A null name opens the shared dialog,
        /// whose text is added without that duplicate check and left unselected.
        /// </summary>
        private void _btnAdd_Click(object sender, EventArgs e) {
            string name;
            if(AddItem(out name)) {
                _listBox.SelectedItems.Clear();
                DataItem item;
                if(null != name) {
                    item = null;
                    foreach(DataItem x in _listBox.Items) {
                        if(string.Compare(x.Id, name, true) == 0) {
                            item = x;
                            break;
                        }
                    }
                    if(null == item) {
                        item = new DataItem() { Id = name };
                        _listBox.Items.Add(item);
                        if(ItemsChanged != null) ItemsChanged(this, new ItemsChangedEventArgs(ItemsChangedType.Added, new[] { name }));
                    }
                    _listBox.SetSelected(_listBox.Items.IndexOf(item), true);
                } else if(GetForm().ShowDialog() == DialogResult.OK) {
                    _listBox.Items.Add(new DataItem() { Id = GetForm().Value });
                    if(ItemsChanged != null) ItemsChanged(this, new ItemsChangedEventArgs(ItemsChangedType.Added, new[] { GetForm().Value }));
                }
            }
        }

        private void _btnEdit_Click(object sender, EventArgs e) {
        }

        /// <summary>
        /// Walks the selection backwards so each removal leaves the entries still to be read in
        /// place, and names[i] keeps selection order. With nothing selected, Deleted still fires
        /// with an empty array.
        /// </summary>
        private void _btnDelete_Click(object sender, EventArgs e) {
            var names = new string[_listBox.SelectedItems.Count];
            for(int i = _listBox.SelectedItems.Count - 1; i >= 0; i--) {
                var item = (DataItem)_listBox.SelectedItems[i];
                names[i] = item.Id;
                _listBox.Items.Remove(item);
            }
            if(ItemsChanged != null) ItemsChanged(this, new ItemsChangedEventArgs(ItemsChangedType.Deleted, names));
        }

        private void OnMoveUp(object sender, EventArgs e) {
            ReorderSelectedItems(true);
        }

        private void OnMoveDown(object sender, EventArgs e) {
            ReorderSelectedItems(false);
        }

        /// <summary>
        /// Insert, Delete and F2 press the matching toolbar buttons, so those buttons' handlers do
        /// the work. Up and Down move items only when Control is the sole modifier.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e) {
            switch(e.KeyCode) {
                case Keys.Insert:
                    _btnAdd.PerformClick();
                    break;
                case Keys.Delete:
                    _btnDelete.PerformClick();
                    break;
                case Keys.F2:
                    _btnEdit.PerformClick();
                    break;
                case Keys.Up:
                    if(e.Modifiers == Keys.Control) _btnUp.PerformClick();
                    break;
                case Keys.Down:
                    if(e.Modifiers == Keys.Control) _btnDown.PerformClick();
                    break;
            }
        }

        private void _listBox_SelectedIndexChanged(object sender, EventArgs e) {
            UpdateUI();
        }

        /// <summary>
        /// Clearing the selection also runs UpdateUI through SelectedIndexChanged, disabling the
        /// selection-dependent buttons.
        /// </summary>
        private void _listBox_Leave(object sender, EventArgs e) {
            _listBox.SelectedItems.Clear();
        }

        /// <summary>
        /// IndexFromPoint is negative when the click misses every item, so clicking empty space
        /// deselects everything.
        /// </summary>
        private void _listBox_MouseClick(object sender, MouseEventArgs e) {
            if(_listBox.IndexFromPoint(e.Location) < 0) _listBox.SelectedItems.Clear();
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires the toolbar buttons and list box events to the handlers above. The list box shows
        /// each DataItem's Id through DisplayMember and allows extended multi-selection.
        /// </summary>
        private void InitializeComponent() {
            var resources = new ComponentResourceManager(typeof(EditableListControl));
            _toolStrip = new TabbableToolStrip();
            _btnDown = new ToolStripButton();
            _btnUp = new ToolStripButton();
            _toolbarSeparator2 = new ToolStripSeparator();
            _btnDelete = new ToolStripButton();
            _btnEdit = new ToolStripButton();
            _btnAdd = new ToolStripButton();
            _lblHeader = new ToolStripLabel();
            _listBox = new ListBox();
            _toolStrip.SuspendLayout();
            SuspendLayout();
            // 
            // _toolStrip
            // 
            resources.ApplyResources(_toolStrip, "_toolStrip");
            _toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            _toolStrip.Items.AddRange(new ToolStripItem[] {
                _btnDown,
                _btnUp,
                _toolbarSeparator2,
                _btnDelete,
                _btnEdit,
                _btnAdd,
                _lblHeader});
            _toolStrip.Name = "_toolStrip";
            // 
            // _btnDown
            // 
            _btnDown.Alignment = ToolStripItemAlignment.Right;
            _btnDown.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(_btnDown, "_btnDown");
            _btnDown.Name = "_btnDown";
            _btnDown.Padding = new Padding(0, 4, 0, 0);
            _btnDown.Click += new EventHandler(OnMoveDown);
            // 
            // _btnUp
            // 
            _btnUp.Alignment = ToolStripItemAlignment.Right;
            _btnUp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(_btnUp, "_btnUp");
            _btnUp.Name = "_btnUp";
            _btnUp.Padding = new Padding(0, 4, 0, 0);
            _btnUp.Click += new EventHandler(OnMoveUp);
            // 
            // _toolbarSeparator2
            // 
            _toolbarSeparator2.Alignment = ToolStripItemAlignment.Right;
            _toolbarSeparator2.Name = "_toolbarSeparator2";
            resources.ApplyResources(_toolbarSeparator2, "_toolbarSeparator2");
            // 
            // _btnDelete
            // 
            _btnDelete.Alignment = ToolStripItemAlignment.Right;
            _btnDelete.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(_btnDelete, "_btnDelete");
            _btnDelete.Name = "_btnDelete";
            _btnDelete.Padding = new Padding(0, 4, 0, 0);
            _btnDelete.Click += new EventHandler(_btnDelete_Click);
            // 
            // _btnEdit
            // 
            _btnEdit.Alignment = ToolStripItemAlignment.Right;
            _btnEdit.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(_btnEdit, "_btnEdit");
            _btnEdit.Name = "_btnEdit";
            _btnEdit.Padding = new Padding(0, 4, 0, 0);
            _btnEdit.Click += new EventHandler(_btnEdit_Click);
            // 
            // _btnAdd
            // 
            _btnAdd.Alignment = ToolStripItemAlignment.Right;
            _btnAdd.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(_btnAdd, "_btnAdd");
            _btnAdd.Name = "_btnAdd";
            _btnAdd.Padding = new Padding(0, 0, 0, 4);
            _btnAdd.Click += new EventHandler(_btnAdd_Click);
            // 
            // _lblHeader
            // 
            _lblHeader.Name = "_lblHeader";
            _lblHeader.Overflow = ToolStripItemOverflow.Never;
            _lblHeader.Padding = new Padding(0, 4, 0, 0);
            resources.ApplyResources(_lblHeader, "_lblHeader");
            // 
            // _listBox
            // 
            _listBox.DisplayMember = "Id";
            resources.ApplyResources(_listBox, "_listBox");
            _listBox.Name = "_listBox";
            _listBox.SelectionMode = SelectionMode.MultiExtended;
            _listBox.MouseClick += new MouseEventHandler(_listBox_MouseClick);
            _listBox.SelectedIndexChanged += new EventHandler(_listBox_SelectedIndexChanged);
            _listBox.KeyDown += new KeyEventHandler(OnKeyDown);
            _listBox.Leave += new EventHandler(_listBox_Leave);
            // 
            // EditableListControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_listBox);
            Controls.Add(_toolStrip);
            Name = "EditableListControl";
            _toolStrip.ResumeLayout(false);
            _toolStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
