/*
 * Gives a manual trigger's display flags an editor of seven check boxes, each tied to one
 * OutlookManualFlags value. ApplyTrigger loads the flags into the boxes, and any later box change
 * rebuilds the flags from all seven boxes. Both directions go through Synchronize, and both cast
 * the trigger held by the base class to TriggerManual.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Forms;

using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;

#endregion

/// <summary>
/// The panel that edits the options of a manual trigger.
/// </summary>
internal sealed class ManualTriggerPanel : TriggerEditorBase
{
    #region Fields

    private IContainer components;

    /// <summary>
    /// checkBox1 to checkBox5 sit in the flow panel inside the group box, while checkBox6 and
    /// checkBox7 are placed directly on this control.
    /// </summary>
    private CheckBox checkBox1;

    private CheckBox checkBox2;

    private CheckBox checkBox3;

    private CheckBox checkBox4;

    private CheckBox checkBox5;

    private CheckBox checkBox6;

    private CheckBox checkBox7;

    private GroupBox tripGb;

    private FlowLayoutPanel tlstop;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ManualTriggerPanel" /> class.
    /// </summary>
    public ManualTriggerPanel()
    {
        // Initialize must run first, so that this.Controls already holds the group box and the two
        // loose check boxes when it is handed to ControlBinder.
        this.Initialize();

        this.binder = new ControlBinder(this.Controls);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Applies the specified trigger.
    /// </summary>
    /// <param name="e">The logon.</param>
    /// <param name="trigger">The outlook trigger.</param>
    public override void ApplyTrigger(IOutlookLogon e, IOutlookTrigger trigger)
    {
        base.ApplyTrigger(e, trigger);

        // Passing false copies the trigger's flags into the boxes, so the panel shows the trigger
        // it was just given.
        this.Synchronize(false);
    }

    /// <summary>
    /// Handles the CheckedChanged event of the check boxes.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void OnCheckedChanged(object sender, EventArgs e)
    {
        // Every box shares this handler, so toggling one box rebuilds the whole flag set from the
        // current state of all seven.
        this.Synchronize(true);
    }

    /// <summary>
    /// Determines whether the trigger has the specified flag.
    /// </summary>
    /// <param name="flag">The flag.</param>
    /// <returns><c>true</c> if the flag is set, <c>false</c> otherwise.</returns>
    private bool IsFlagSet(OutlookManualFlags flag)
    {
        // A flag counts as set only when all of its bits are present. For example, with
        // ManualFlags = ShowOnToolbar | ShowOnInspector, ShowOnToolbar gives true and
        // ShowOnItemsMenu gives false.
        return (((TriggerManual)this.trigger).ManualFlags & flag) == flag;
    }

    /// <summary>
    /// Copies the check box states into the trigger, or the trigger's flags into the check boxes.
    /// </summary>
    /// <param name="toTrigger">if set to <c>true</c> the trigger is updated from the check boxes.</param>
    private void Synchronize(bool toTrigger)
    {
        // The explicit cast throws if the trigger is some other trigger type, so this panel must
        // only be given manual triggers.
        var manual = (TriggerManual)this.trigger;

        if (toTrigger)
        {
            // Clearing to None first lets an unchecked box remove its flag. It also drops any flag
            // bits that none of the seven boxes covers.
            manual.ManualFlags = OutlookManualFlags.None;

            if (this.checkBox1.Checked)
            {
                manual.ManualFlags |= OutlookManualFlags.ShowOnToolbar;
            }

            if (this.checkBox2.Checked)
            {
                manual.ManualFlags |= OutlookManualFlags.ShowOnItemsMenu;
            }

            if (this.checkBox3.Checked)
            {
                manual.ManualFlags |= OutlookManualFlags.ShowOnInspector;
            }

            if (this.checkBox4.Checked)
            {
                manual.ManualFlags |= OutlookManualFlags.ShowOnFolderMenu;
            }

            if (this.checkBox5.Checked)
            {
                manual.ManualFlags |= OutlookManualFlags.ShowOnStorageMenu;
            }

            if (this.checkBox6.Checked)
            {
                manual.ManualFlags |= OutlookManualFlags.ShowOnCustomAction;
            }

            if (this.checkBox7.Checked)
            {
                manual.ManualFlags |= OutlookManualFlags.ShowOnMainMenu;
            }
        }
        else
        {
            // Setting Checked raises CheckedChanged, which leads to Synchronize(true). Left
            // active, assigning checkBox1 would rebuild the flags from the other boxes' old states
            // before IsFlagSet reads them for boxes two to seven.
            this.EnableEvents(false);

            this.checkBox1.Checked = this.IsFlagSet(OutlookManualFlags.ShowOnToolbar);
            this.checkBox2.Checked = this.IsFlagSet(OutlookManualFlags.ShowOnItemsMenu);
            this.checkBox3.Checked = this.IsFlagSet(OutlookManualFlags.ShowOnInspector);
            this.checkBox4.Checked = this.IsFlagSet(OutlookManualFlags.ShowOnFolderMenu);
            this.checkBox5.Checked = this.IsFlagSet(OutlookManualFlags.ShowOnStorageMenu);
            this.checkBox6.Checked = this.IsFlagSet(OutlookManualFlags.ShowOnCustomAction);
            this.checkBox7.Checked = this.IsFlagSet(OutlookManualFlags.ShowOnMainMenu);

            // Events are restored only after all seven boxes match the trigger, so later changes
            // made by the user are written back.
            this.EnableEvents(true);
        }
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
        // The container is disposed only on an explicit Dispose call and only when it exists;
        // during finalization it is skipped.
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
        // The resource manager supplies localized properties for each control under the keys
        // passed to ApplyResources, such as text, size and location.
        ComponentResourceManager resources = new ComponentResourceManager(typeof(ManualTriggerPanel));
        this.tripGb = new GroupBox();
        this.tlstop = new FlowLayoutPanel();
        this.checkBox1 = new CheckBox();
        this.checkBox2 = new CheckBox();
        this.checkBox3 = new CheckBox();
        this.checkBox4 = new CheckBox();
        this.checkBox5 = new CheckBox();
        this.checkBox6 = new CheckBox();
        this.checkBox7 = new CheckBox();
        // Layout is suspended on the group box, the flow panel and this control, so adding
        // children and applying resources does not trigger repeated layout passes.
        this.tripGb.SuspendLayout();
        this.tlstop.SuspendLayout();
        this.SuspendLayout();

        // 
        // tlstripgb
        // 
        resources.ApplyResources(this.tripGb, "tlstripgb");
        // The flow panel is nested inside the group box and arranges the first five check boxes in
        // order.
        this.tripGb.Controls.Add(this.tlstop);
        this.tripGb.Name = @"tlstripgb";
        this.tripGb.TabStop = false;

        // 
        // tlstopfp
        // 
        resources.ApplyResources(this.tlstop, "tlstopfp");
        // The order in which the boxes are added sets their flow order on screen.
        this.tlstop.Controls.Add(this.checkBox1);
        this.tlstop.Controls.Add(this.checkBox2);
        this.tlstop.Controls.Add(this.checkBox3);
        this.tlstop.Controls.Add(this.checkBox4);
        this.tlstop.Controls.Add(this.checkBox5);
        this.tlstop.Name = @"tlstopfp";

        // 
        // checkBox1
        // 
        resources.ApplyResources(this.checkBox1, "checkBox1");
        this.checkBox1.Name = @"checkBox1";
        this.checkBox1.UseVisualStyleBackColor = true;
        // Each box subscribes to the same handler, which is what links user edits back to the
        // trigger.
        this.checkBox1.CheckedChanged += new EventHandler(this.OnCheckedChanged);

        // 
        // checkBox2
        // 
        resources.ApplyResources(this.checkBox2, "checkBox2");
        this.checkBox2.Name = @"checkBox2";
        this.checkBox2.UseVisualStyleBackColor = true;
        this.checkBox2.CheckedChanged += new EventHandler(this.OnCheckedChanged);

        // 
        // checkBox3
        // 
        resources.ApplyResources(this.checkBox3, "checkBox3");
        this.checkBox3.Name = @"checkBox3";
        this.checkBox3.UseVisualStyleBackColor = true;
        this.checkBox3.CheckedChanged += new EventHandler(this.OnCheckedChanged);

        // 
        // checkBox4
        // 
        resources.ApplyResources(this.checkBox4, "checkBox4");
        this.checkBox4.Name = @"checkBox4";
        this.checkBox4.UseVisualStyleBackColor = true;
        this.checkBox4.CheckedChanged += new EventHandler(this.OnCheckedChanged);

        // 
        // checkBox5
        // 
        resources.ApplyResources(this.checkBox5, "checkBox5");
        this.checkBox5.Name = @"checkBox5";
        this.checkBox5.UseVisualStyleBackColor = true;
        this.checkBox5.CheckedChanged += new EventHandler(this.OnCheckedChanged);

        // 
        // checkBox6
        // 
        resources.ApplyResources(this.checkBox6, "checkBox6");
        this.checkBox6.Name = @"checkBox6";
        this.checkBox6.UseVisualStyleBackColor = true;
        this.checkBox6.CheckedChanged += new EventHandler(this.OnCheckedChanged);

        // 
        // checkBox7
        // 
        resources.ApplyResources(this.checkBox7, "checkBox7");
        this.checkBox7.Name = @"checkBox7";
        this.checkBox7.UseVisualStyleBackColor = true;
        this.checkBox7.CheckedChanged += new EventHandler(this.OnCheckedChanged);

        // 
        // tlstopUserControl
        // 

        resources.ApplyResources(this, "$this");

        // Font scaling makes the resource-defined sizes scale with the dialog font.
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.tripGb);
        // checkBox6 and checkBox7 sit outside the group box, yet Synchronize handles them exactly
        // like the grouped boxes.
        this.Controls.Add(this.checkBox6);
        this.Controls.Add(this.checkBox7);
        this.Name = @"tlstopUserControl";
        // Layout resumes from the inner containers outward, and PerformLayout then applies the
        // pending arrangement once.
        this.tripGb.ResumeLayout(false);
        this.tlstop.ResumeLayout(false);
        this.tlstop.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
