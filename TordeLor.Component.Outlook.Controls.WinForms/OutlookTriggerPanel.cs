/*
 * Edits a TriggerScheduler through a WinForms panel holding seven weekday checkboxes, two time
 * pickers with enable boxes, a poll-period text box, an ordering drop-down and a nested
 * DelayEditor. HandleLogon binds the panel and fills the controls from the trigger. After that,
 * each checkbox, picker, text or selection change runs DesignChanged, which copies the whole
 * control state back into the trigger's Flags, PollPeriod, DateFrom and DateTo. ExchangeData
 * handles both directions, and the loading field stops events raised while the controls are being
 * filled from being written back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TordeLor.Engine.Component.Outlook;
using TordeLor.Component.Outlook.Native;
using TordeLor.Component.Outlook.Controls.WinForms.Properties;

/// <summary>
///  Design time editor to graphically edit a OutlookTrigger
/// </summary>
internal sealed class OutlookTriggerPanel : TriggerEditorBase
{
    #region " Fields "

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.CheckBox fMonday;
    private System.Windows.Forms.CheckBox fTuesday;
    private System.Windows.Forms.CheckBox fWednesday;
    private System.Windows.Forms.CheckBox fThursday;
    private System.Windows.Forms.CheckBox fFriday;
    private System.Windows.Forms.CheckBox fSaturday;
    private System.Windows.Forms.CheckBox fSunday;
    private System.Windows.Forms.Button fSelectAll;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.DateTimePicker fDateFrom;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.DateTimePicker fDateTo;
    private System.Windows.Forms.Button fClearDate;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.TextBox fPollPeriod;
    private System.Windows.Forms.ComboBox fTriggerOrdering;
    /// <summary>
    /// Bound in HandleLogon to the same logon and target as this panel. None of its events are
    /// wired to DesignChanged.
    /// </summary>
    private DelayEditor fTrigger;
    private System.Windows.Forms.Label label4;
    /// <summary>
    /// True only while ExchangeData(false) fills the controls, so DesignChanged ignores the change
    /// events that this filling raises.
    /// </summary>
    private bool loading;
    #endregion

    #region "Constructor"
    /// <summary>
    ///  DefaultConstructor
    /// </summary>
    public OutlookTriggerPanel()
    {
        this.InitializeComponent();
        // Runs after InitializeComponent, so the binder gets the Controls collection once every
        // control has been added.
        this.binder = new ControlBinder(this.Controls);
    }
    #endregion

    #region "Methods"

    #region " Except Designer Generated Code " // (Begin)

    /// <summary>
    ///  Binds the panel to the logon and trigger and loads the trigger data
    /// </summary>
    public override void HandleLogon(
        IOutlookLogon logon, 
        IOutlookTrigger target)
    {
        base.HandleLogon(logon, target);
        // The delay editor is bound before the controls are loaded. ExchangeData(false) then reads
        // the target's current state into this panel's own controls.
        this.fTrigger.Bind(logon, target);
        this.ExchangeData(false);
    }
    
    /// <summary>
    ///  Event Handler for select all days
    /// </summary>
    /// <param name="sender">Object that sends the event</param>
    /// <param name="e">Arguments of the event</param>
    private void SelectAllDays(object sender, EventArgs e)
    {
        this.SetNotifications(false); 
        this.fMonday.Checked = true;
        this.fTuesday.Checked = true;
        this.fWednesday.Checked = true;
        this.fThursday.Checked = true;
        this.fFriday.Checked = true;
        this.fSaturday.Checked = true;
        this.fSunday.Checked = true;
        // After all seven boxes are checked, this single call writes the full control state to the
        // trigger.
        this.ExchangeData(true);
        this.SetNotifications(true);
    } //  end of SelectAllDays

    /// <summary>
    ///  Event Handler for clearing the date range
    /// </summary>
    /// <param name="sender">Object that sends the event</param>
    /// <param name="e">Arguments of the event</param>
    private void ClearData(object sender, EventArgs e)
    {
        this.SetNotifications(false); 
        this.fDateFrom.Checked = false;
        this.fDateTo.Checked = false;
        // The picker values are still written to DateFrom and DateTo. Only the DateFrom and DateTo
        // flags are left off, which marks both bounds as unused.
        this.ExchangeData(true);
        this.SetNotifications(true);
    } //  end of ClearData

    /// <summary>
    ///  Event Handler to design changed
    /// </summary>
    /// <param name="sender">Object that sends the event</param>
    /// <param name="e">Arguments of the event</param>
    private void DesignChanged(object sender, EventArgs e)
    {
        // Without this guard, loading Monday would rewrite Flags while the other boxes still hold
        // stale values, and the rest of the trigger would be overwritten before it was read.
        if (this.loading == true) return;
        this.ExchangeData(true);
    } //  end of DesignChanged

    /// <summary>
    ///  Take the data from design and store it to target object,
    ///  or update in interface the object data
    /// </summary>
    private void ExchangeData(bool toObject)
    {
        TriggerScheduler target = 
            (TriggerScheduler)this.trigger;
        if (toObject == true)
        {
            // The poll period's unit stays (minutes when none is set yet)
            const OutlookSchedulerFlags units = OutlookSchedulerFlags.PeriodSeconds | OutlookSchedulerFlags.PeriodMinutes | OutlookSchedulerFlags.PeriodHours;
            // Every day, ordering and date bit is dropped here and then rebuilt from the controls.
            // For example, PeriodHours|Monday|DateFrom with only Tuesday checked and both pickers
            // unchecked becomes PeriodHours|Tuesday.
            target.Flags = (target.Flags & units) != 0 ? target.Flags & units : OutlookSchedulerFlags.PeriodMinutes;
            // The day
            if (this.fSunday.Checked == true) target.Flags |= OutlookSchedulerFlags.Sunday;
            if (this.fMonday.Checked == true) target.Flags |= OutlookSchedulerFlags.Monday;
            if (this.fTuesday.Checked == true) target.Flags |= OutlookSchedulerFlags.Tuesday;
            if (this.fWednesday.Checked == true) target.Flags |= OutlookSchedulerFlags.Wednesday;
            if (this.fThursday.Checked == true) target.Flags |= OutlookSchedulerFlags.Thursday;
            if (this.fFriday.Checked == true) target.Flags |= OutlookSchedulerFlags.Friday;
            if (this.fSaturday.Checked == true) target.Flags |= OutlookSchedulerFlags.Saturday;
            // The option
            switch (this.fTriggerOrdering.SelectedIndex)
            {
                case 0: target.Flags |= OutlookSchedulerFlags.AllAttachments; break;
                case 1: target.Flags |= OutlookSchedulerFlags.AllMails; break;
                case 2: target.Flags |= OutlookSchedulerFlags.FirstNew; break;
                default: break;
            }
            // The poll period
            int period = 0;
            // Text that fails to parse, such as empty or "abc", leaves period at 0. On the next
            // load, 0 is replaced by 15.
            int.TryParse(this.fPollPeriod.Text, out period);
            target.PollPeriod = period;
            // Date from
            target.DateFrom = this.fDateFrom.Value;
            // The value is stored whether or not the box is checked. The flag alone says whether
            // the bound applies.
            if (this.fDateFrom.Checked == true) target.Flags |= OutlookSchedulerFlags.DateFrom;
            // Date to
            target.DateTo = this.fDateTo.Value;
            if (this.fDateTo.Checked == true) target.Flags |= OutlookSchedulerFlags.DateTo;
        }
        else
        {
            this.SetNotifications(false);
            this.loading = true;
            // From day
            this.fMonday.Checked = this.IsFlagSet(OutlookSchedulerFlags.Monday);
            this.fTuesday.Checked = this.IsFlagSet(OutlookSchedulerFlags.Tuesday);
            this.fWednesday.Checked = this.IsFlagSet(OutlookSchedulerFlags.Wednesday);
            this.fThursday.Checked = this.IsFlagSet(OutlookSchedulerFlags.Thursday);
            this.fFriday.Checked = this.IsFlagSet(OutlookSchedulerFlags.Friday);
            this.fSaturday.Checked = this.IsFlagSet(OutlookSchedulerFlags.Saturday);
            this.fSunday.Checked = this.IsFlagSet(OutlookSchedulerFlags.Sunday);
            // Ordering
            if (this.IsFlagSet(OutlookSchedulerFlags.AllAttachments))
            {
                this.fTriggerOrdering.SelectedIndex = 0;
            }
            // First New
            else if (this.IsFlagSet(OutlookSchedulerFlags.FirstNew))
            {
                this.fTriggerOrdering.SelectedIndex = 2;
            }
            // All Mails
            else
            {
                this.fTriggerOrdering.SelectedIndex = 1;
            }
            // Default poll period
            if (target.PollPeriod == 0) target.PollPeriod = 15;
            this.fPollPeriod.Text = target.PollPeriod.ToString();
            this.fDateFrom.Value =  target.DateFrom;
            this.fDateFrom.Checked = this.IsFlagSet(OutlookSchedulerFlags.DateFrom);
            this.fDateTo.Value = target.DateTo;
            this.fDateTo.Checked = this.IsFlagSet(OutlookSchedulerFlags.DateTo);
            this.loading = false;
            this.SetNotifications(true);
        }
    } //  end of ExchangeData

    /// <summary>
    ///  Method to test if the flags are set
    /// </summary>
    /// <param name="flag">The flag</param>
    /// <returns>Returns if the flag is the same.</returns>
    private bool IsFlagSet(OutlookSchedulerFlags flag)
    {
        // True only when every bit of flag is present in Flags.
        return (((TriggerScheduler)this.trigger).Flags &
                flag) == flag;
    } //  end of IsFlagSet
    #endregion // (End)

    #region " Windows Forms Designer " // (Begin)

    /// <summary>
    /// Release resources used by controls
    /// </summary>
    /// <param name="disposing">Boolean value if released manually or by GC.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing == true)
        {
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }
        // Runs whether or not disposing is true.
        base.Dispose(disposing);
    } //  end of Dispose

    /// <summary>
    /// All checkbox CheckedChanged, picker ValueChanged, text TextChanged and combo
    /// SelectedIndexChanged events go to DesignChanged. The two buttons go to SelectAllDays and
    /// ClearData. Both pickers show only the time, with a checkbox that enables them.
    /// </summary>
    private void InitializeComponent()
    {
        this.fMonday = new System.Windows.Forms.CheckBox();
        this.fTuesday = new System.Windows.Forms.CheckBox();
        this.fWednesday = new System.Windows.Forms.CheckBox();
        this.fThursday = new System.Windows.Forms.CheckBox();
        this.fFriday = new System.Windows.Forms.CheckBox();
        this.fSaturday = new System.Windows.Forms.CheckBox();
        this.fSunday = new System.Windows.Forms.CheckBox();
        this.fSelectAll = new System.Windows.Forms.Button();
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.fDateFrom = new System.Windows.Forms.DateTimePicker();
        this.label1 = new System.Windows.Forms.Label();
        this.label2 = new System.Windows.Forms.Label();
        this.fDateTo = new System.Windows.Forms.DateTimePicker();
        this.fClearDate = new System.Windows.Forms.Button();
        this.label3 = new System.Windows.Forms.Label();
        this.fPollPeriod = new System.Windows.Forms.TextBox();
        this.fTriggerOrdering = new System.Windows.Forms.ComboBox();
        this.fTrigger = new DelayEditor();
        this.label4 = new System.Windows.Forms.Label();
        this.tableLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // fMonday
        // 
        this.fMonday.AutoSize = true;
        this.fMonday.Location = new System.Drawing.Point(3, 3);
        this.fMonday.Name = "fMonday";
        this.fMonday.Size = new System.Drawing.Size(62, 17);
        this.fMonday.TabIndex = 0;
        this.fMonday.Text = Resources.Form1_Day2;
        this.fMonday.UseVisualStyleBackColor = true;
        this.fMonday.CheckedChanged += new System.EventHandler(this.DesignChanged);
        // 
        // fTuesday
        // 
        this.fTuesday.AutoSize = true;
        this.fTuesday.Location = new System.Drawing.Point(101, 3);
        this.fTuesday.Name = "fTuesday";
        this.fTuesday.Size = new System.Drawing.Size(64, 17);
        this.fTuesday.TabIndex = 1;
        this.fTuesday.Text = Resources.Form1_Day3;
        this.fTuesday.UseVisualStyleBackColor = true;
        this.fTuesday.CheckedChanged += new System.EventHandler(this.DesignChanged);
        // 
        // fWednesday
        // 
        this.fWednesday.AutoSize = true;
        this.fWednesday.Location = new System.Drawing.Point(199, 3);
        this.fWednesday.Name = "fWednesday";
        this.fWednesday.Size = new System.Drawing.Size(67, 17);
        this.fWednesday.TabIndex = 2;
        this.fWednesday.Text = Resources.Form1_Day4;
        this.fWednesday.UseVisualStyleBackColor = true;
        this.fWednesday.CheckedChanged += new System.EventHandler(this.DesignChanged);
        // 
        // fThursday
        // 
        this.fThursday.AutoSize = true;
        this.fThursday.Location = new System.Drawing.Point(297, 3);
        this.fThursday.Name = "fThursday";
        this.fThursday.Size = new System.Drawing.Size(83, 17);
        this.fThursday.TabIndex = 3;
        this.fThursday.Text = Resources.Form1_Day5;
        this.fThursday.UseVisualStyleBackColor = true;
        this.fThursday.CheckedChanged += new System.EventHandler(this.DesignChanged);
        // 
        // fFriday
        // 
        this.fFriday.AutoSize = true;
        this.fFriday.Location = new System.Drawing.Point(3, 26);
        this.fFriday.Name = "fFriday";
        this.fFriday.Size = new System.Drawing.Size(70, 17);
        this.fFriday.TabIndex = 4;
        this.fFriday.Text = Resources.Form1_Day6;
        this.fFriday.UseVisualStyleBackColor = true;
        this.fFriday.CheckedChanged += new System.EventHandler(this.DesignChanged);
        // 
        // fSaturday
        // 
        this.fSaturday.AutoSize = true;
        this.fSaturday.Location = new System.Drawing.Point(101, 26);
        this.fSaturday.Name = "fSaturday";
        this.fSaturday.Size = new System.Drawing.Size(54, 17);
        this.fSaturday.TabIndex = 5;
        this.fSaturday.Text = Resources.Form1_Day7;
        this.fSaturday.UseVisualStyleBackColor = true;
        this.fSaturday.CheckedChanged += new System.EventHandler(this.DesignChanged);
        // 
        // fSunday
        // 
        this.fSunday.AutoSize = true;
        this.fSunday.Location = new System.Drawing.Point(199, 26);
        this.fSunday.Name = "fSunday";
        this.fSunday.Size = new System.Drawing.Size(68, 17);
        this.fSunday.TabIndex = 6;
        this.fSunday.Text = Resources.Form1_Day8;
        this.fSunday.UseVisualStyleBackColor = true;
        this.fSunday.CheckedChanged += new System.EventHandler(this.DesignChanged);
        // 
        // fSelectAll
        // 
        this.fSelectAll.Location = new System.Drawing.Point(297, 26);
        this.fSelectAll.Name = "fSelectAll";
        this.fSelectAll.Size = new System.Drawing.Size(94, 24);
        this.fSelectAll.TabIndex = 7;
        this.fSelectAll.Text = Resources.Form1_Day9;
        this.fSelectAll.UseVisualStyleBackColor = true;
        this.fSelectAll.Click += new System.EventHandler(this.SelectAllDays);
        // 
        // tableLayoutPanel1
        // 
        this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.tableLayoutPanel1.ColumnCount = 4;
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
        this.tableLayoutPanel1.Controls.Add(this.fMonday, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.fSunday, 2, 1);
        this.tableLayoutPanel1.Controls.Add(this.fFriday, 0, 1);
        this.tableLayoutPanel1.Controls.Add(this.fTuesday, 1, 0);
        this.tableLayoutPanel1.Controls.Add(this.fSelectAll, 3, 1);
        this.tableLayoutPanel1.Controls.Add(this.fThursday, 3, 0);
        this.tableLayoutPanel1.Controls.Add(this.fWednesday, 2, 0);
        this.tableLayoutPanel1.Controls.Add(this.fSaturday, 1, 1);
        this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 2;
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        this.tableLayoutPanel1.Size = new System.Drawing.Size(394, 53);
        this.tableLayoutPanel1.TabIndex = 8;
        // 
        // fDateFrom
        // 
        this.fDateFrom.Format = System.Windows.Forms.DateTimePickerFormat.Time;
        this.fDateFrom.Location = new System.Drawing.Point(41, 66);
        this.fDateFrom.Name = "fDateFrom";
        this.fDateFrom.ShowCheckBox = true;
        this.fDateFrom.ShowUpDown = true;
        this.fDateFrom.Size = new System.Drawing.Size(106, 20);
        this.fDateFrom.TabIndex = 9;
        this.fDateFrom.ValueChanged += new System.EventHandler(this.DesignChanged);
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(2, 70);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(33, 13);
        this.label1.TabIndex = 10;
        this.label1.Text = Resources.Form1_From;
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Location = new System.Drawing.Point(12, 98);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(23, 13);
        this.label2.TabIndex = 11;
        this.label2.Text = Resources.Form1_To;
        // 
        // fDateTo
        // 
        this.fDateTo.Format = System.Windows.Forms.DateTimePickerFormat.Time;
        this.fDateTo.Location = new System.Drawing.Point(41, 92);
        this.fDateTo.Name = "fDateTo";
        this.fDateTo.ShowCheckBox = true;
        this.fDateTo.ShowUpDown = true;
        this.fDateTo.Size = new System.Drawing.Size(106, 20);
        this.fDateTo.TabIndex = 12;
        this.fDateTo.ValueChanged += new System.EventHandler(this.DesignChanged);
        // 
        // fClearDate
        // 
        this.fClearDate.Location = new System.Drawing.Point(43, 118);
        this.fClearDate.Name = "fClearDate";
        this.fClearDate.Size = new System.Drawing.Size(104, 24);
        this.fClearDate.TabIndex = 13;
        this.fClearDate.Text = Resources.Form1_ClearDate;
        this.fClearDate.UseVisualStyleBackColor = true;
        this.fClearDate.Click += new System.EventHandler(this.ClearData);
        // 
        // label3
        // 
        this.label3.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
        this.label3.AutoSize = true;
        this.label3.Location = new System.Drawing.Point(171, 70);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(59, 13);
        this.label3.TabIndex = 14;
        this.label3.Text = Resources.Form1_PollPeriod;
        // 
        // fPollPeriod
        // 
        this.fPollPeriod.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
        this.fPollPeriod.Location = new System.Drawing.Point(236, 67);
        this.fPollPeriod.Name = "fPollPeriod";
        this.fPollPeriod.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
        this.fPollPeriod.Size = new System.Drawing.Size(50, 20);
        this.fPollPeriod.TabIndex = 15;
        this.fPollPeriod.TextChanged += new System.EventHandler(this.DesignChanged);
        // 
        // fTriggerOrdering
        // 
        this.fTriggerOrdering.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.fTriggerOrdering.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.fTriggerOrdering.FormattingEnabled = true;
        this.fTriggerOrdering.Items.AddRange(new object[] {
        Resources.Form1_AllAttachments,
        Resources.Form1_AllMails,
        Resources.Form1_FirstNew});
        this.fTriggerOrdering.Location = new System.Drawing.Point(292, 67);
        this.fTriggerOrdering.Name = "fTriggerOrdering";
        this.fTriggerOrdering.Size = new System.Drawing.Size(101, 21);
        this.fTriggerOrdering.TabIndex = 16;
        this.fTriggerOrdering.SelectedIndexChanged += new System.EventHandler(this.DesignChanged);
        // 
        // fTrigger
        // 
        this.fTrigger.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.fTrigger.Location = new System.Drawing.Point(173, 95);
        this.fTrigger.MinimumSize = new System.Drawing.Size(220, 50);
        this.fTrigger.Name = "fTrigger";
        this.fTrigger.Size = new System.Drawing.Size(220, 50);
        this.fTrigger.TabIndex = 20;
        // 
        // label4
        // 
        this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.label4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        this.label4.Location = new System.Drawing.Point(3, 60);
        this.label4.Name = "label4";
        this.label4.Size = new System.Drawing.Size(394, 2);
        this.label4.TabIndex = 21;
        // 
        // OutlookTriggerPanel
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.label4);
        this.Controls.Add(this.fTrigger);
        this.Controls.Add(this.fTriggerOrdering);
        this.Controls.Add(this.fPollPeriod);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.fClearDate);
        this.Controls.Add(this.fDateTo);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.fDateFrom);
        this.Controls.Add(this.tableLayoutPanel1);
        this.Name = "TriggerfDesigner";
        this.Size = new System.Drawing.Size(400, 150);
        this.tableLayoutPanel1.ResumeLayout(false);
        this.tableLayoutPanel1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    } //  end of InitializeComponent

    #endregion // (End)

    #endregion

}
