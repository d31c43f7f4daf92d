/*
 * Edits a date filter held as a string in Native through a combo box of period choices, a
 * day-count spinner and two checkable date pickers. UpdateValue reads Native and selects the
 * matching combo entry. The combo handler also listens to picker and spinner changes, and it
 * builds a new string from the controls. SetValue stores a string and pushes it back into the
 * sub-controls. The string is empty, one of the named periods, a day-count form such as ";-7
 * day(s)" or "-6 day(s);", or one or two DateObject texts joined by ";".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using TordeLor.Component.Outlook.Controls.WinForms;
using TordeLor.Engine;

namespace TordeLor.Controls.WinForms.Layout
{
    /// <summary>
    /// Dateを範囲指定するフォームコントロール
    /// </summary>
    public class DateRangeControl : LayoutControl
    {
        /// <summary>
        /// コンポーネントコンテナ
        /// </summary>
        private IContainer components;

        /// <summary>
        /// 開始日付
        /// </summary>
        private DateTimePicker dateA;

        /// <summary>
        /// レイアウトパネル
        /// </summary>
        private TableLayoutPanel tableLayoutPanel;

        /// <summary>
        /// 終了日付
        /// </summary>
        private DateTimePicker dateB;

        /// <summary>
        /// 期間の選択
        /// </summary>
        private ComboBox dateRange;

        /// <summary>
        /// 開始日付と終了日付の間のラベル
        /// </summary>
        private Label labelAnd;

        /// <summary>
        /// 期間のラベル
        /// </summary>
        private Label labelRange;

        /// <summary>
        /// 日数
        /// </summary>
        private NumericUpDown nudBefore;

        /// <summary>
        /// 日数のラベル
        /// </summary>
        private Label labelBefore;

		/// <summary>
		/// 期間の選択肢
		/// </summary>
		private static readonly string[] dates = new string[]
		{
			"Today", "Yesterday", "Tomorrow", "Last Week", "Last Month", "Next Week", "Next Month", "This Year"
		};

        /// <summary>
        /// IsEmptyプロパティ
        /// </summary>
        protected override bool IsEmpty
        {
            get
            {
                // Index 0 is the blank choice and -1 means nothing is selected, so both count as
                // empty.
                return dateRange.SelectedIndex <= 0;
            }
        }
        
        /// <summary>
        /// DateRangeControlオブジェクトを初期化します。
        /// </summary>
        public DateRangeControl()
            : base(new StringObject())
        {
            // The pickers only exist after InitializeComponent, so the shared custom format is set
            // afterwards. SetDate uses this format for an unchecked picker and the long format for
            // a checked one.
            InitializeComponent();

            // 日付フォーマットを設定
            dateA.CustomFormat = dateB.CustomFormat = "yyyy/MM/dd aa h:mm";
        }

        /// <summary>
        /// テキスト値で表示を切り替えます。
        /// </summary>
        /// <param name="id">プロパティ名</param>
        /// <param name="value">テキスト値</param>
        /// <returns>更新された場合は True</returns>
        public override bool SetProperty(string id, string value)
        {
            // Only the "value" id is handled. The text goes straight to SetValue, which updates
            // Native and the sub-controls but leaves the combo selection as it is.
            if (id == "value")
            {
                SetValue(value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// ツールチップを指定します
        /// </summary>
        /// <param name="toolTip">ツールチップコントロール</param>
        /// <param name="text">ツールチップに表示するテキスト</param>
        public override void SetToolTip(ToolTip toolTip, string text)
        {
            // The spinner gets no tooltip; only the two pickers and the combo box do.
            toolTip.SetToolTip(dateA, text);
            toolTip.SetToolTip(dateB, text);
            toolTip.SetToolTip(dateRange, text);
        }

        /// <summary>
        /// これまでに変更された変数の値を更新します
        /// </summary>
        public override void UpdateValue()
        {
            // Empty text or a lone ";" (no start and no end) maps to the blank choice. A named
            // period maps to the slot one past its position in dates, because slot 0 is blank. If
            // that changes the index, the handler runs and rebuilds the same string.
            string text = (string)Native;
            if (String.IsNullOrEmpty(text) || text == ";")
                dateRange.SelectedIndex = 0;
            else
            {
                // そのままの内容かどうかを調べる
                int index = Array.IndexOf(dates, text);
                if (index >= 0)
                    dateRange.SelectedIndex = index + 1;
                else
                {
                    // 特定文字列を日付テキストに変換
                    dateRange.SelectedIndexChanged -= dateRange_SelectedIndexChanged;

                    // For any other text the handler is detached first, so changing the selection
                    // does not rebuild Native from stale control values and overwrite the text
                    // being loaded. A positive count (";-7 day(s)" gives 7) selects Count-3. A
                    // negative one ("-6 day(s);" gives -6) selects Count-2. Anything unparsed is
                    // taken as an explicit date range at Count-1.
                    int? count = ParseRange(text);
                    if (count != null)
                        dateRange.SelectedIndex = dateRange.Items.Count - (count < 0 ? 2 : 3);
                    else
                        dateRange.SelectedIndex = dateRange.Items.Count - 1;

                    // The selection is changed before SetValue runs, because SetValue reads
                    // SelectedIndex to decide whether the pickers are shown.
                    dateRange.SelectedIndexChanged += dateRange_SelectedIndexChanged;

                    // コントロールに値をセット
                    SetValue(text);
                }
            }
            // Native is settled before the base class updates.
            base.UpdateValue();
        }

        /// <summary>
        /// 選択した期間から日付を選択します
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベントデータ</param>
        private void dateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs for combo changes and, once SetValue has attached it, for picker and spinner
            // changes too. With the twelve items added in InitializeComponent, entries are told
            // apart by position from the end. Index 11 is the date range, 10 and 9 are the
            // day-count forms, 1 to 8 are dates[0] to dates[7], and 0 yields an empty string.
            DateTime dateValue;

            // 検索範囲の設定
            string newValue = string.Empty;
            // At Count-3, a spinner value of 7 gives ";-7 day(s)". At Count-2 it gives "-6
            // day(s);", one less, which SetValue turns back into 7.
            if (dateRange.SelectedIndex == dateRange.Items.Count - 1)
            {
                // 日付範囲
				if (dateA.Checked)
				{
	                // A checked start picker contributes its date at 00:00:00, stored as an OLE
	                // Automation date in a DateObject and written as that object's text.
	                dateValue = dateA.Value;
					DateObject dateObjectA = new DateObject();
					dateObjectA.Native = new DateTime(dateValue.Year, dateValue.Month, dateValue.Day, 0, 0, 0).ToOADate();
					newValue = dateObjectA.ToString();
				}

				if (dateB.Checked)
				{
	                // A checked end picker contributes its date at 23:59:59.999 after a ";". Only
	                // the end checked gives ";end", only the start gives "start" with no
	                // separator, and neither gives an empty string.
	                dateValue = dateB.Value;
					DateObject dateObjectB = new DateObject();
					dateObjectB.Native = new DateTime(dateValue.Year, dateValue.Month, dateValue.Day, 23, 59, 59, 999).ToOADate();
	                newValue = newValue + ";" + dateObjectB.ToString();
				}
            }
            else if (dateRange.SelectedIndex == dateRange.Items.Count - 3)
            {
                // 過去N以内
                newValue = ";-" + nudBefore.Value.ToString() + " day(s)";
            }
            else if (dateRange.SelectedIndex == dateRange.Items.Count - 2)
            {
                // N日以内
                newValue = "-" + (nudBefore.Value - 1).ToString()  + " day(s);";
            }
            else if (dateRange.SelectedIndex > 0)
            {
                // 通常日付
                newValue = dates[dateRange.SelectedIndex - 1];
            }

            // コントロールに値をセット
            SetValue(newValue);

            // 日付範囲が選択されている場合のみ有効にする
            dateA.Enabled = dateB.Enabled = dateRange.SelectedIndex == dateRange.Items.Count - 1;

            // 表示の更新
            dateA.ShowUpDown = dateB.ShowUpDown = true;
            dateA.ShowUpDown = dateB.ShowUpDown = false;
        }

        /// <summary>
        /// 過去N日以内、以降N日以内の検出
        /// 戻り値は排他的な値を返す
        /// 過去Ｙ日以内 = Ｙ
        /// Ｘ日以内 = -(Ｘ-1)
        /// </summary>
        /// <param name="text">検索範囲の元となる文字列</param>
        /// <returns>カウント数</returns>
        private int? ParseRange(string text)
        {
            // Only text with exactly one ";" can be a day-count form. A count after the separator
            // is returned as is (";-7 day(s)" gives 7), and a count before it is negated ("-6
            // day(s);" gives -6). Other shapes return null, including a two-date range whose parts
            // fail ParseDayCount.
            int? count = null;

            string[] items = text.Split(';');
            if (items.Length == 2)
            {
                if (items[0].Length == 0)
                    count = ParseDayCount(items[1]);
                else if (items[1].Length == 0)
                {
                    count = ParseDayCount(items[0]);
                    if (count != null)
                        count = -count;
                }
            }

            return count;
        }

        /// <summary>
        /// 日数を表す文字列から日数を取り出します
        /// </summary>
        /// <param name="text">日数を表す文字列</param>
        /// <returns>日数</returns>
        internal static int? ParseDayCount(string text)
        {
            int count;

            // EndsWith is tested first, so text[0] is only read on strings of at least seven
            // characters. The digits lie between the leading '-' and the seven-character suffix:
            // "-7 day(s)" has length 9, so Substring(1, 1) gives "7". "- day(s)" yields an empty
            // substring and returns null.
            if (text.EndsWith(" day(s)") && text[0] == '-' &&
                int.TryParse(text.Substring(1, text.Length - 8), out count))
                return count;

            return null;
        }

		/// <summary>
		/// 日付の設定
		/// </summary>
		/// <param name="text">設定する文字列</param>
		/// <param name="dateTimePicker">処理を行うコントロール</param>
		private void SetDate(string text, DateTimePicker dateTimePicker)
		{
			// Empty text skips parsing, so the fresh DateObject's Native is converted as it
			// stands.
			DateObject dateValue = new DateObject();
			if (!String.IsNullOrEmpty(text))
				dateValue.Parse(text);

			DateTime dt = DateTime.FromOADate((double)dateValue.Native);
			// A result equal to DateObject.Empty resets the picker to today: 00:00:00 for the
			// start picker and 23:59:59.999 for the end picker. It is shown in the custom format
			// and left unchecked, so the handler omits it.
			if (dt == DateObject.Empty)
			{
				dt = DateTime.Now;
				if (dateTimePicker == dateA)
				{
					dateTimePicker.Value = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
				}
				else
				{
					dateTimePicker.Value = new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 59, 999);
				}
				dateTimePicker.Format = DateTimePickerFormat.Custom;
				dateTimePicker.Checked = false;
				return;
			}

			// A real date is shown in the long format and checked, so the handler includes it when
			// rebuilding the string.
			dateTimePicker.Value = dt;
			dateTimePicker.Format = DateTimePickerFormat.Long;
			dateTimePicker.Checked = true;
		}

		/// <summary>
		/// 文字列と画面とを適合させる
		/// </summary>
		/// <param name="text">設定する文字列</param>
		private void SetValue(string text)
		{
			// 値の更新
			this.Native = text;

			// イベントを切る
			dateA.ValueChanged -= dateRange_SelectedIndexChanged;
			dateB.ValueChanged -= dateRange_SelectedIndexChanged;
			nudBefore.ValueChanged -= dateRange_SelectedIndexChanged;

			// 値のセット
			int? count = null;
			// The picker and spinner handlers stay detached during these assignments, so setting
			// their values does not run the handler and rebuild Native while it is being applied.
			if (String.IsNullOrEmpty(text))
			{
				SetDate(string.Empty, dateA);
				SetDate(string.Empty, dateB);
			}
			else if ((count = ParseRange(text)) != null)
			{
				// A positive count goes to the spinner as is. A non-positive one is turned back
				// from the Count-2 form, so -6 becomes 7.
				nudBefore.Value = count.Value > 0 ? count.Value : -count.Value + 1;

			} else
			{
				// Otherwise the text is treated as a range. The part before ";" feeds the start
				// picker and the part after it, if any, feeds the end picker, so "start" alone
				// leaves the end picker unchecked.
				string[] items = text.Split(';');
				SetDate(items[0], dateA);
				SetDate(items.Length > 1 ? items[1] : string.Empty, dateB);
			}

			// 表示の切り替え
			labelBefore.Visible = nudBefore.Visible = count != null;
			// The spinner and its label show only for a day-count form. The pickers and the label
			// between them show otherwise, unless the blank entry is selected or nothing is.
			dateA.Visible = labelAnd.Visible = dateB.Visible = !nudBefore.Visible && dateRange.SelectedIndex > 0;

			// イベントの復活
			dateA.ValueChanged += dateRange_SelectedIndexChanged;
			// Reattached after the assignments, so later user edits to the pickers or spinner
			// rerun the handler.
			dateB.ValueChanged += dateRange_SelectedIndexChanged;
			nudBefore.ValueChanged += dateRange_SelectedIndexChanged;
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DateRangeControl));
            this.dateA = new DateTimePicker();
            this.tableLayoutPanel = new TableLayoutPanel();
            this.labelRange = new Label();
            this.dateRange = new ComboBox();
            this.labelAnd = new Label();
            this.dateB = new DateTimePicker();
            this.labelBefore = new Label();
            this.nudBefore = new NumericUpDown();
            this.tableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(this.nudBefore)).BeginInit();
            this.SuspendLayout();
            // 
            // dateA
            // 
            resources.ApplyResources(this.dateA, "dateA");
            this.dateA.Name = "dateA";
            this.dateA.ShowCheckBox = true;
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.labelRange, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.dateRange, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.dateA, 4, 0);
            this.tableLayoutPanel.Controls.Add(this.labelAnd, 5, 0);
            this.tableLayoutPanel.Controls.Add(this.dateB, 6, 0);
            this.tableLayoutPanel.Controls.Add(this.labelBefore, 3, 0);
            this.tableLayoutPanel.Controls.Add(this.nudBefore, 2, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // labelRange
            // 
            resources.ApplyResources(this.labelRange, "labelRange");
            this.labelRange.Name = "labelRange";
            // 
            // dateRange
            // 
            resources.ApplyResources(this.dateRange, "dateRange");
            this.dateRange.DropDownStyle = ComboBoxStyle.DropDownList;
            this.dateRange.FormattingEnabled = true;
            this.dateRange.Items.AddRange(new object[] {
                resources.GetString("dateRange.Items"),
                resources.GetString("dateRange.Items1"),
                resources.GetString("dateRange.Items2"),
                resources.GetString("dateRange.Items3"),
                resources.GetString("dateRange.Items4"),
                resources.GetString("dateRange.Items5"),
                resources.GetString("dateRange.Items6"),
                resources.GetString("dateRange.Items7"),
                resources.GetString("dateRange.Items8"),
                resources.GetString("dateRange.Items9"),
                resources.GetString("dateRange.Items10"),
                resources.GetString("dateRange.Items11")});
            this.dateRange.Name = "dateRange";
            this.dateRange.SelectedIndexChanged += new EventHandler(this.dateRange_SelectedIndexChanged);
            // 
            // labelAnd
            // 
            resources.ApplyResources(this.labelAnd, "labelAnd");
            this.labelAnd.Name = "labelAnd";
            // 
            // dateB
            // 
            resources.ApplyResources(this.dateB, "dateB");
            this.dateB.Name = "dateB";
            this.dateB.ShowCheckBox = true;
            // 
            // labelBefore
            // 
            resources.ApplyResources(this.labelBefore, "labelBefore");
            this.labelBefore.Name = "labelBefore";
            // 
            // nudBefore
            // 
            resources.ApplyResources(this.nudBefore, "nudBefore");
            this.nudBefore.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            this.nudBefore.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudBefore.Name = "nudBefore";
            this.nudBefore.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // DateRangeControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "DateRangeControl";
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            ((ISupportInitialize)(this.nudBefore)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
