using System.Drawing;
using System.Windows.Forms;

#pragma warning disable 1591

partial class ComponentPropertiesForm {
    System.ComponentModel.IContainer components;
    Button cancelButton;
    Button okButton;
    Panel containerPanel;

    private void InitializeComponent() {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComponentPropertiesForm));
        cancelButton = new Button();
        okButton = new Button();
        containerPanel = new Panel();
        this.SuspendLayout();
        resources.ApplyResources(this.cancelButton, ResourceStrings.GetString(-2085464211));
        this.cancelButton.DialogResult = DialogResult.Cancel;
        this.cancelButton.Name = ResourceStrings.GetString(-2085464211);
        this.cancelButton.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.okButton, ResourceStrings.GetString(-2085464089));
        this.okButton.DialogResult = DialogResult.OK;
        this.okButton.Name = ResourceStrings.GetString(-2085464089);
        this.okButton.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.containerPanel, ResourceStrings.GetString(-2085467360));
        this.containerPanel.Name = ResourceStrings.GetString(-2085467360);
        this.AcceptButton = this.okButton;
        resources.ApplyResources(this, ResourceStrings.GetString(-2085464289));
        this.AutoScaleMode = AutoScaleMode.Font;
        this.CancelButton = this.cancelButton;
        this.Controls.Add(this.containerPanel);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.cancelButton);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = ResourceStrings.GetString(-2085467383);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.ResumeLayout(false);
    }
}
