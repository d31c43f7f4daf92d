/*
 * Hosts a tab control of property pages for a DataCollection and tears them down when the window
 * closes. On load it calls PropertiesChanged with false before ReadSettings. On close, each page
 * unhooks its PropertiesChanged handler. On OK, a page holding its own copy of the properties
 * copies them back into componentData. The page then loses its controls and is removed.
 */
using System;
using System.ComponentModel;
using System.IO.Compression;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Common.UI;
using TordeLor.Engine;
using TordeLor.Executor.Generic;

internal sealed partial class ComponentForm : Form
{
    private Button okButton;
    private Button cancelButton;
    private TabControl tabControl;
    private DataCollection componentData;
    private bool hasChanges;
    private IContainer components = null;

    public ComponentForm()
    {
        InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        PropertiesChanged(false);
        ReadSettings();
    }

    protected override void OnClosed(EventArgs e)
    {
        // Walks backwards so that RemoveAt(i) never shifts a page the loop has yet to reach.
        for (int i = this.tabControl.TabPages.Count - 1; i >= 0; i--)
        {
            TabPage tabPage = this.tabControl.TabPages[i];
            if (tabPage.Controls.Count > 0)
            {
                // Only the first control of a page is used, and it must implement
                // IComponentPropertiesControl or the cast throws.
                IComponentPropertiesControl icontrol = (IComponentPropertiesControl)tabPage.Controls[0];
                icontrol.PropertiesChanged -= PropertiesChanged;
                // A page that edits a copy of the properties gives them back on OK.
                if (DialogResult == DialogResult.OK && icontrol.Properties[0] != componentData)
                    foreach (System.Collections.Generic.KeyValuePair<string, object> property in icontrol.Properties[0])
                        componentData[property.Key] = property.Value;
                tabPage.Controls.Clear();
            }
            this.tabControl.TabPages.RemoveAt(i);
        }
        base.OnClosed(e);
    }
}
