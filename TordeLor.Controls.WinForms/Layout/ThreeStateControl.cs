/*
 * Shows a string value held in Native as a three-state check box. An empty string maps to
 * Indeterminate, which also counts as empty; "True" and "False" map to Checked and Unchecked.
 * UpdateValue reads Native into the box, and chkValue_CheckStateChanged writes each state change
 * back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TordeLor.Common.UI;
using TordeLor.Engine;

namespace TordeLor.Controls.WinForms.Layout {
  public class ThreeStateControl: LayoutControl {
    public ThreeStateControl()
      : base(new StringObject()) {
      InitializeComponent();
    }
    public override bool HasLabel {
      get { return true; }
    }
    protected override bool IsEmpty {
      get { return this.chkValue.CheckState == CheckState.Indeterminate; }
    }
    /// <summary>
    /// Handles only the Text, Align and Default ids and returns false for any other id. Align
    /// returns false for positions other than Left and Right, and an unknown name makes Enum.Parse
    /// throw.
    /// </summary>
    public override bool SetProperty(string id, string value) {
      switch (id) {
        case "Text":
          this.chkValue.Text        = value;
          break;
        case "Align":
          switch ((LayoutElement.Position) Enum.Parse(typeof(LayoutElement.Position), value)) {
            case LayoutElement.Position.Left:
              this.chkValue.RightToLeft = RightToLeft.No;
              break;
            case LayoutElement.Position.Right:
              this.chkValue.RightToLeft = RightToLeft.Yes;
              break;
            default:
              return false;
          }
          break;
        case "Default":
          // An empty default leaves the value unset; otherwise bool.Parse, which ignores case,
          // throws on anything but true or false.
          if (string.IsNullOrEmpty(value))
            this.chkValue.CheckState = CheckState.Indeterminate;
          else
            this.chkValue.CheckState = bool.Parse(value) ? CheckState.Checked : CheckState.Unchecked;
          break;
        default:
          return false;
      }
      return true;
    }
    public override void SetToolTip(ToolTip toolTip, string text) {
      toolTip.SetToolTip(this.chkValue, text);
    }
    public override void UpdateValue() {
      var value                   = (string) Native;
      // Setting a different state raises CheckStateChanged, which writes Native back in bool's own
      // spelling, so "true" becomes "True".
      if (string.IsNullOrEmpty(value))
        this.chkValue.CheckState  = CheckState.Indeterminate;
      else
        this.chkValue.CheckState  = bool.Parse(value) ? CheckState.Checked : CheckState.Unchecked;
      base.UpdateValue();
    }
    void chkValue_CheckStateChanged(object sender, EventArgs e) {
      if (chkValue.CheckState == CheckState.Indeterminate) {
        Native                    = string.Empty;
        return;
      }
      var value                   = chkValue.CheckState == CheckState.Checked;
      Native                      = value.ToString();
    }

    protected override void Dispose(bool disposing) {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }
    void InitializeComponent() {
      this.chkValue               = new CheckBox();
      SuspendLayout();
      // 
      // chkValue
      // 
      this.chkValue.Checked       = true;
      this.chkValue.CheckState    = CheckState.Indeterminate;
      this.chkValue.Dock          = DockStyle.Top;
      this.chkValue.Location      = new System.Drawing.Point(2, 0);
      this.chkValue.Name          = "ChkValue";
      this.chkValue.Size          = new Size(196, 18);
      this.chkValue.TabIndex      = 0;
      this.chkValue.ThreeState    = true;
      this.chkValue.UseVisualStyleBackColor   = true;
      this.chkValue.CheckStateChanged         += new System.EventHandler(chkValue_CheckStateChanged);
      // 
      // ThreeStateControl
      // 
      AutoScaleDimensions         = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode               = AutoScaleMode.Font;
      Controls.Add(this.chkValue);
      Name                        = "BooleanControl";
      Padding                     = new Padding(2, 0, 2, 0);
      Size                        = new Size(200, 18);
      ResumeLayout(false);
    }
    private System.ComponentModel.IContainer components = null;
    private CheckBox chkValue;
  }
}
