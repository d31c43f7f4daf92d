/*
 * Holds a list of file paths in Native, one per line, and shows it in a read-only text box with
 * buttons to pick or clear files. The pick button opens SelectMultipleFilesForm, seeded with the
 * current paths plus the start folder and title given through SetProperty. It replaces Native only
 * when the dialog returns OK. After each change of Native, UpdateText rewrites the box to show the
 * single path or a count of files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TordeLor.Component.Outlook;
using TordeLor.Component.Outlook.Controls.WinForms;
using TordeLor.Engine;

namespace TordeLor.Controls.WinForms.Layout
{
    /// <summary>
    /// ファイルリスト用フォームコントロール
    /// </summary>
    public class FilesControl : LayoutControl
    {
        /// <summary>
        /// ファイル選択パスのデフォルト値
        /// </summary>
        private string initialFilesDirectory;

        /// <summary>
        /// 保存先フォルダを選択する説明テキスト
        /// </summary>
        private string initialFilesDescription;

        /// <summary>
        /// コンポーネントコンテナ
        /// </summary>
        private IContainer components;

        /// <summary>
        /// 選択したファイルを表示するテキストボックス
        /// </summary>
        private TextBox textBox;

        /// <summary>
        /// ボタン用ツールバー
        /// </summary>
        private TabbableToolStrip toolStrip;

        /// <summary>
        /// ファイル選択ボタン
        /// </summary>
        protected ToolStripButton buttonFiles;

        /// <summary>
        /// コントロールを配置するパネル
        /// </summary>
        private Panel panel;

        /// <summary>
        /// クリアボタン
        /// </summary>
        protected ToolStripButton buttonClear;

        /// <summary>
        /// FilesControlオブジェクトを初期化します。
        /// </summary>
        public FilesControl()
            : base(new StringObject())
        {
            InitializeComponent();
        }

        /// <summary>
        /// IsEmptyプロパティ
        /// </summary>
        protected override bool IsEmpty
        {
            get
            {
                // Judged from Native alone; text put into the box by SetProperty does not count.
                return String.IsNullOrEmpty((string)Native);
            }
        }

        /// <summary>
        /// テキスト値で表示を切り替えます。
        /// </summary>
        /// <param name="id">プロパティ名</param>
        /// <param name="value">テキスト値</param>
        /// <returns>更新された場合は True</returns>
        public override bool SetProperty(string id, string value)
        {
            // "value" writes only the displayed text and leaves Native unchanged; the next
            // UpdateValue, clear or successful pick rewrites the box from Native. The two initial
            // settings are read each time the file dialog opens. Unknown ids return false.
            if (id == "value")
                textBox.Text = value;
            else if (id == "initialdirectory")
                initialFilesDirectory = value;
            else if (id == "initialdescription")
                initialFilesDescription = value;
            else
                return false;

            return true;
        }

        /// <summary>
        /// ツールチップを指定します
        /// </summary>
        /// <param name="toolTip">ツールチップコントロール</param>
        /// <param name="text">ツールチップに表示するテキスト</param>
        public override void SetToolTip(ToolTip toolTip, string text)
        {
            toolTip.SetToolTip(textBox, text);
        }

        /// <summary>
        /// これまでに変更された変数の値を更新します
        /// </summary>
        public override void UpdateValue()
        {
            // The box is refreshed from Native before the base class updates.
            UpdateText();
            base.UpdateValue();
        }

        /// <summary>
        /// ファイル一覧のクリアを行います
        /// </summary>
        /// <param name="sender">イベントを送信したオブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void ClearClicked(object sender, EventArgs e)
        {
            // Clearing stores an empty string rather than null; UpdateText shows an empty box for
            // both.
            Native = string.Empty;
            UpdateText();
        }

        /// <summary>
        /// ファイル一覧の設定を行います
        /// </summary>
        /// <param name="sender">イベントを送信したオブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void FilesClicked(object sender, EventArgs e)
        {
            // The dialog takes the control's font. The start folder and title are whatever
            // SetProperty last stored, and null if it never stored them.
            SelectMultipleFilesForm dialog = new SelectMultipleFilesForm(initialFilesDirectory)
            {
                Font = this.Font
            };

            dialog.SetFilePaths((string)Native);
            dialog.SetTitle(initialFilesDescription);

            // Cancelling leaves both Native and the box unchanged.
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                Native = dialog.GetFilePaths();
                UpdateText();
            }
        }

        /// <summary>
        /// テキストボックスに選択したファイル数を表示する処理
        /// </summary>
        private void UpdateText()
        {
            // Paths are split on CR and LF with empty entries dropped, so "a\r\nb\r\n" counts as
            // two files. One file shows its path. Two or more go through
            // GeneralResources.TotalFilesNCountText with the count as its argument.
            string[] strs = ((string)Native)?.Split(new char[] 
                                { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (strs == null || strs.Length == 0)
                textBox.Text = string.Empty;
            else 
                textBox.Text =  strs.Length == 1 ?
                    strs[0] : string.Format(GeneralResources.TotalFilesNCountText, strs.Length);
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// コントロールを初期化します
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FilesControl));
            this.textBox = new TextBox();
            this.toolStrip = new TabbableToolStrip();
            this.buttonClear = new ToolStripButton();
            this.buttonFiles = new ToolStripButton();
            this.panel = new Panel();
            this.toolStrip.SuspendLayout();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox
            // 
            this.textBox.AcceptsReturn = true;
            resources.ApplyResources(this.textBox, "textBox");
            this.textBox.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.textBox.Name = "textBox";
            this.textBox.ReadOnly = true;
            // 
            // toolStrip
            // 
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.CanOverflow = false;
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[] {
                this.buttonClear,
                this.buttonFiles});
            this.toolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
            this.toolStrip.Name = "toolStrip";
            // 
            // buttonClear
            // 
            resources.ApplyResources(this.buttonClear, "buttonClear");
            this.buttonClear.Alignment = ToolStripItemAlignment.Right;
            this.buttonClear.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.buttonClear.DoubleClickEnabled = true;
            this.buttonClear.Margin = new Padding(0);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Padding = new Padding(0, 3, 0, 0);
            this.buttonClear.Click += new EventHandler(this.ClearClicked);
            // 
            // buttonFiles
            // 
            resources.ApplyResources(this.buttonFiles, "buttonFiles");
            this.buttonFiles.Alignment = ToolStripItemAlignment.Right;
            this.buttonFiles.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.buttonFiles.DoubleClickEnabled = true;
            this.buttonFiles.Margin = new Padding(0);
            this.buttonFiles.Name = "buttonFiles";
            this.buttonFiles.Padding = new Padding(0, 3, 0, 0);
            this.buttonFiles.Click += new EventHandler(this.FilesClicked);
            // 
            // panel
            // 
            resources.ApplyResources(this.panel, "panel");
            this.panel.Controls.Add(this.textBox);
            this.panel.Controls.Add(this.toolStrip);
            this.panel.Name = "panel";
            // 
            // FilesControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel);
            this.Name = "FilesControl";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
