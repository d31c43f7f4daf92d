#region

using System;
using System.ComponentModel;
using System.Windows.Forms;

using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;

#endregion

/// <summary>
/// The rule form.
/// </summary>
internal sealed class RuleEditorDialog : Form
{
    #region Fields

    private OutlookRule outlookRule;

    private OutlookSetupComponent context;

    private IContainer components;

    private OutlookRuleWizard wizard;

    private Button cancelButton;

    private Button okButton;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RuleEditorDialog" /> class.
    /// </summary>
    /// <param name="context">
    /// The context.
    /// </param>
    /// <param name="outlookRule">
    /// The outlook rule.
    /// </param>
    public RuleEditorDialog(OutlookSetupComponent context, OutlookRule outlookRule)
    {
        this.context = context;
        this.outlookRule = outlookRule;

        OutlookDisplayHelper.ApplyCulture(this, null);

        this.Initialize();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Gets the updated rule.
    /// </summary>
    /// <returns>A copy of the rule with the edited data applied.</returns>
    public OutlookRule GetUpdatedRule()
    {
        OutlookRule result = (OutlookRule)this.outlookRule.Clone();
        result.UpdateExternals(this.wizard.GetData());

        return result;
    }

    /// <summary>
    /// When overridden in a derived class, raises the <see cref="E:System.Windows.Forms.Form.Load" /> event.
    /// </summary>
    /// <param name="e">
    /// An <see cref="T:System.EventArgs" /> that contains the event data.
    /// </param>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        this.wizard.UpdateData(this.context, this.outlookRule);
    }

    /// <summary>
    /// Dispose resources.
    /// </summary>
    /// <param name="e">
    /// TRUE, <c>Dispose</c> was called explicitly.<br />
    /// FALSE, The runtime is finalizing the object.
    /// </param>
    protected override void Dispose(bool e)
    {
        if (!e || this.components == null)
        {
        }
        else
        {
            this.components.Dispose();
        }

        base.Dispose(e);
    }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    private void Initialize()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(RuleEditorDialog));
        this.wizard = new OutlookRuleWizard();
        this.okButton = new Button();
        this.cancelButton = new Button();
        this.SuspendLayout();

        // 
        // wizard
        //
        resources.ApplyResources(this.wizard, "wizard");
        this.wizard.Name = @"wizard";

        // 
        // okButton
        // 
        resources.ApplyResources(this.okButton, "okButton");

        this.okButton.DialogResult = DialogResult.OK;
        this.okButton.Name = @"okButton";
        this.okButton.UseVisualStyleBackColor = true;

        // 
        // cancelButton
        // 
        resources.ApplyResources(this.cancelButton, "cancelButton");

        this.cancelButton.DialogResult = DialogResult.Cancel;
        this.cancelButton.Name = @"cancelButton";
        this.cancelButton.UseVisualStyleBackColor = true;

        // 
        // Rule
        // 
        resources.ApplyResources(this, @"$this");
        this.AutoScaleMode = AutoScaleMode.Font;
        this.CancelButton = this.cancelButton;

        this.Controls.Add(this.cancelButton);
        this.Controls.Add(this.wizard);
        this.Controls.Add(this.okButton);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = @"ruleform";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.ResumeLayout(false);
    }

    #endregion
}
