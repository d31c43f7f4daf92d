/*
 * Edits a string value held in Native of the form "[yyMMdd ]HH:mm[ ±N(D|W|M)]", where the date and
 * the offset are optional. UpdateValue splits that string into the date picker (checked only when
 * a date is present), time picker, offset and unit controls. Change handlers are detached during
 * parsing so the controls do not write a value back while it is being read. Any later edit
 * rebuilds the whole string in txt_OnChanged.
 */
using System;
using System.Windows.Forms;
using TordeLor.Common.UI;
using TordeLor.Engine;

namespace TordeLor.Controls.WinForms.Layout {
  public class RelativeDateControl: LayoutControl {
    public RelativeDateControl()
      : base(new StringObject()) {
      InitializeComponent();
    }
    /// <summary>
    /// Every value has at least a time part, so the control never reports itself empty.
    /// </summary>
    protected override bool IsEmpty {
      get { return false; }
    }
    public override void SetToolTip(ToolTip toolTip, string text) {
      toolTip.SetToolTip(this.txtDate, text);
      toolTip.SetToolTip(this.txtTime, text);
      toolTip.SetToolTip(this.lblOffset, text);
      toolTip.SetToolTip(this.txtOffset, text);
      toolTip.SetToolTip(this.cbUnit, text);
    }
    public override void UpdateValue() {
      this.txtDate.ValueChanged   -= txtDate_OnChanged;
      this.txtTime.ValueChanged   -= txt_OnChanged;
      this.txtOffset.ValueChanged -= txt_OnChanged;
      this.cbUnit.SelectedIndexChanged -= txt_OnChanged;

       // Resets the date to unchecked so that a value without a date token leaves no earlier date
       // selected.
       this.txtDate.Value         = DateTime.Now;
       this.txtDate.Checked       = false;

      foreach (var element in ((string) Native).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
        // A leading sign marks an offset token such as "-3M": the digits and sign become -3, and
        // the last letter picks the unit index.
        if (element[0] == '-' || element[0] == '+') {
          this.txtOffset.Value    = decimal.Parse(element.Substring(0, element.Length - 1));
          switch (element[element.Length - 1]) {
            case 'D': this.cbUnit.SelectedIndex = 0; break;
            case 'W': this.cbUnit.SelectedIndex = 1; break;
            case 'M': this.cbUnit.SelectedIndex = 2; break;
            // Any other unit letter throws NotSupportedException.
            default:  throw new NotSupportedException();
          }
        }
        else if (element.IndexOf(':') > 0) {
          this.txtTime.Value      = DateTime.ParseExact(element, "HH:mm", null);
        }
        else {
          this.txtDate.Checked    = true;
          this.txtDate.Value      = DateTime.ParseExact(element, "yyMMdd", null);
        }
      }
      this.txtDate.ValueChanged  += txtDate_OnChanged;
      this.txtTime.ValueChanged  += txt_OnChanged;
      this.txtOffset.ValueChanged+= txt_OnChanged;
      this.cbUnit.SelectedIndexChanged += txt_OnChanged;

      // Handlers are reattached first, so edits after the base update are written back again.
      base.UpdateValue();
    }
    /// <summary>
    /// Trace for time 08:30 with the date unchecked, offset -3 and unit index 2: "" + "08:30" + "
    /// -" + "3" + "M" gives "08:30 -3M". A zero offset adds no offset part, and an unexpected unit
    /// index falls back to D.
    /// </summary>
    void txt_OnChanged(object sender, EventArgs e) {
      string value                = string.Empty;
      if (this.txtDate.Checked) {
        var dd                    = this.txtDate.Value;
        value                     = dd.ToString("yyMMdd") + " ";
      }
      value                      += this.txtTime.Value.ToString("HH:mm");
      if (this.txtOffset.Value != 0) {
        value                     += this.txtOffset.Value < 0 ? " -" : " +";
        value                     += Math.Abs(this.txtOffset.Value).ToString();
        switch (this.cbUnit.SelectedIndex) {
          case 1:  value         += "W"; break;
          case 2:  value         += "M"; break;
          default: value         += "D"; break;
        }
      }
      base.Native                 = value;
    }
    void txtDate_OnChanged(object sender, EventArgs e) {
      // Clearing the date box resets its value to now with this handler detached, so the reset
      // does not re-enter it. The rebuilt string then has no date part.
      if (!this.txtDate.Checked) {
        txtDate.ValueChanged -= txtDate_OnChanged;
        txtDate.Value = DateTime.Now;
        txtDate.Checked = false;
        txtDate.ValueChanged += txtDate_OnChanged;
      }
      txt_OnChanged(sender, e);
    }
    protected override void Dispose(bool disposing) {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }
    void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RelativeDateControl));
      this.txtDate = new System.Windows.Forms.DateTimePicker();
      this.lblOffset = new System.Windows.Forms.Label();
      this.txtOffset = new System.Windows.Forms.NumericUpDown();
      this.cbUnit = new System.Windows.Forms.ComboBox();
      this.txtTime = new System.Windows.Forms.DateTimePicker();
      this.tlpRoot = new System.Windows.Forms.TableLayoutPanel();
      ((System.ComponentModel.ISupportInitialize)(this.txtOffset)).BeginInit();
      this.tlpRoot.SuspendLayout();
      this.SuspendLayout();
      // 
      // txtDate
      // 
      this.txtDate.Checked = false;
      resources.ApplyResources(this.txtDate, "txtDate");
      this.txtDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.txtDate.Name = "txtDate";
      this.txtDate.ShowCheckBox = true;
      this.txtDate.ValueChanged += new System.EventHandler(this.txtDate_OnChanged);
      // 
      // lblOffset
      // 
      resources.ApplyResources(this.lblOffset, "lblOffset");
      this.lblOffset.Name = "lblOffset";
      // 
      // txtOffset
      // 
      resources.ApplyResources(this.txtOffset, "txtOffset");
      this.txtOffset.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
      this.txtOffset.Minimum = new decimal(new int[] {
            999,
            0,
            0,
            -2147483648});
      this.txtOffset.Name = "txtOffset";
      this.txtOffset.ValueChanged += new System.EventHandler(this.txt_OnChanged);
      // 
      // cbUnit
      // 
      resources.ApplyResources(this.cbUnit, "cbUnit");
      this.cbUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbUnit.FormattingEnabled = true;
      this.cbUnit.Items.AddRange(new object[] {
            resources.GetString("cbUnit.Items"),
            resources.GetString("cbUnit.Items1"),
            resources.GetString("cbUnit.Items2")});
      this.cbUnit.Name = "cbUnit";
      this.cbUnit.SelectedIndexChanged += new System.EventHandler(this.txt_OnChanged);
      // 
      // txtTime
      // 
      resources.ApplyResources(this.txtTime, "txtTime");
      this.txtTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.txtTime.Name = "txtTime";
      this.txtTime.ShowUpDown = true;
      this.txtTime.ValueChanged += new System.EventHandler(this.txt_OnChanged);
      // 
      // tlpRoot
      // 
      resources.ApplyResources(this.tlpRoot, "tlpRoot");
      this.tlpRoot.Controls.Add(this.txtDate, 0, 0);
      this.tlpRoot.Controls.Add(this.txtTime, 1, 0);
      this.tlpRoot.Controls.Add(this.lblOffset, 2, 0);
      this.tlpRoot.Controls.Add(this.txtOffset, 3, 0);
      this.tlpRoot.Controls.Add(this.cbUnit, 4, 0);
      this.tlpRoot.Name = "tlpRoot";
      // 
      // RelativeDateControl
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.tlpRoot);
      this.Name = "RelativeDateControl";
      ((System.ComponentModel.ISupportInitialize)(this.txtOffset)).EndInit();
      this.tlpRoot.ResumeLayout(false);
      this.tlpRoot.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.DateTimePicker txtDate;
    private System.Windows.Forms.Label lblOffset;
    /// <summary>
    /// The designer limits the offset to the range -999 to 999.
    /// </summary>
    private System.Windows.Forms.NumericUpDown txtOffset;
    private System.Windows.Forms.ComboBox cbUnit;
    private System.Windows.Forms.DateTimePicker txtTime;
    private System.Windows.Forms.TableLayoutPanel tlpRoot;
  }
}
