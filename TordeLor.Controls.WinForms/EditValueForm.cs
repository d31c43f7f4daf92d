/*
 * A fixed-size dialog that edits one string: callers set Value before ShowDialog and read it back
 * after an OK result. Enter and Escape press OK and Cancel through AcceptButton and CancelButton.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TordeLor.Controls.WinForms {
    public partial class EditValueForm : Form {
        private IContainer components;
        private Button _btnCancel;
        private Button _btnOK;
        private TextBox _txtValue;

        public EditValueForm() {
            InitializeComponent();
        }

        public string Value { get { return _txtValue.Text; } set { _txtValue.Text = value; } }

        /// <summary>
        /// Selecting all the text before focusing lets the user's first keystroke replace the old
        /// value.
        /// </summary>
        protected override void OnShown(EventArgs e) {
            _txtValue.SelectAll();
            _txtValue.Focus();
            base.OnShown(e);
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            _btnCancel = new Button();
            _btnOK = new Button();
            _txtValue = new TextBox();
            SuspendLayout();
            // 
            // _btnCancel
            // 
            _btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btnCancel.DialogResult = DialogResult.Cancel;
            _btnCancel.ImeMode = ImeMode.NoControl;
            _btnCancel.Location = new Point(267, 46);
            _btnCancel.Name = "_btnCancel";
            _btnCancel.Size = new Size(75, 24);
            _btnCancel.TabIndex = 2;
            _btnCancel.Text = "Cancel";
            _btnCancel.UseVisualStyleBackColor = true;
            // 
            // _btnOK
            // 
            _btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btnOK.DialogResult = DialogResult.OK;
            _btnOK.ImeMode = ImeMode.NoControl;
            _btnOK.Location = new Point(186, 46);
            _btnOK.Name = "_btnOK";
            _btnOK.Size = new Size(75, 24);
            _btnOK.TabIndex = 1;
            _btnOK.Text = "OK";
            _btnOK.UseVisualStyleBackColor = true;
            // 
            // _txtValue
            // 
            _txtValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _txtValue.Location = new Point(12, 12);
            _txtValue.Name = "_txtValue";
            _txtValue.Size = new Size(330, 20);
            _txtValue.TabIndex = 0;
            // 
            // EditValueForm
            // 
            AcceptButton = _btnOK;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _btnCancel;
            ClientSize = new Size(354, 81);
            Controls.Add(_txtValue);
            Controls.Add(_btnCancel);
            Controls.Add(_btnOK);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(230, 109);
            Name = "EditValueForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
