/*
 * Specializes the editable list for folder paths. It picks each new entry with a folder browser
 * rooted at My Computer and hides the rename button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TordeLor.Controls.WinForms {
    public partial class FolderListControl : EditableListControl {
        private IContainer components;
        private FolderBrowserDialog _folderBrowserDlg;

        public FolderListControl() {
            InitializeComponent();
        }

        /// <summary>
        /// A chosen path goes back to the base Add handler, which adds it unless an existing Id
        /// matches case-insensitively, and selects it either way. Cancelling returns false, so
        /// nothing is added and no fallback dialog appears.
        /// </summary>
        protected override bool AddItem(out string item) {
            if(_folderBrowserDlg.ShowDialog(this) == DialogResult.OK) {
                item = _folderBrowserDlg.SelectedPath;
                return true;
            } else {
                item = null;
                return false;
            }
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            _folderBrowserDlg = new FolderBrowserDialog();
            SuspendLayout();
            // 
            // _folderBrowserDlg
            // 
            _folderBrowserDlg.RootFolder = Environment.SpecialFolder.MyComputer;
            // 
            // FolderListControl
            // 
            AllowRename = false;
            AutoScaleDimensions = new SizeF(6f, 13f);
            Name = "FolderListControl";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
