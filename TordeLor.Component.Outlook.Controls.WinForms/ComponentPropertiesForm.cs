/*
 * Hosts a properties page control in a dialog and enables OK only while the page reports itself
 * valid. The page is docked into the panel when the form loads, and its PropertiesChanged event
 * re-runs the validity check.
 */
using System;
using System.Windows.Forms;
using TordeLor.Common.UI;

#pragma warning disable 1591

internal sealed partial class ComponentPropertiesForm : Form {
    readonly IComponentPropertiesControl pageControl;

    public ComponentPropertiesForm(IComponentPropertiesControl pageControl) {
        OutlookDisplayHelper.ApplyCulture(this, null);
        InitializeComponent();

        this.pageControl = pageControl;

        // Every change reported by the page re-checks validity, so an edit that makes the page
        // invalid disables OK at once.
        this.pageControl.PropertiesChanged += On_PageControl_Changed;
    }

    protected override void OnLoad(EventArgs e) {
        base.OnLoad(e);

        if(pageControl != null) {
            pageControl.InitializeUI();
            containerPanel.Controls.Add((Control)pageControl);
            ((Control)pageControl).Dock = DockStyle.Fill;
            // This runs after the page has set up its UI, so OK matches the page's starting state.
            UpdateUI();
        }
    }

    void On_PageControl_Changed(object sender, EventArgs e) {
        UpdateUI();
    }

    void UpdateUI() {
        okButton.Enabled = !pageControl.Invalid;
    }

    protected override void Dispose(bool disposing) {
        if(disposing && (components != null)) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
