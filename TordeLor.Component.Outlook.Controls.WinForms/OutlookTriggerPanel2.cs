#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TordeLor.Component.Outlook.Native;

#endregion

/// <summary>
/// The trigger panel hosting the delay editor.
/// </summary>
internal sealed class OutlookTriggerPanel2 : TriggerEditorBase
{
    #region Fields

    private IContainer components;

    private DelayEditor outlookActionControl;

    #endregion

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
        this.outlookActionControl = new DelayEditor();

        this.SuspendLayout();

        // 
        // outlookActionControl
        // 
        this.outlookActionControl.Dock = DockStyle.Top;
        this.outlookActionControl.Location = new Point(0, 0);
        this.outlookActionControl.MinimumSize = new Size(220, 50);
        this.outlookActionControl.Name = @"outlookActionControl";
        this.outlookActionControl.Size = new Size(257, 50);
        this.outlookActionControl.TabIndex = 0;

        // 
        // Action
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.outlookActionControl);
        this.Name = @"Action";
        this.Size = new Size(257, 53);
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Applies the specified trigger.
    /// </summary>
    /// <param name="e">The logon.</param>
    /// <param name="trigger">The trigger.</param>
    public override void ApplyTrigger(IOutlookLogon e, IOutlookTrigger trigger)
    {
        base.ApplyTrigger(e, trigger);

        this.outlookActionControl.Bind(e, trigger);

        return;
    }
}
