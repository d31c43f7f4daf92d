using System;
using System.ComponentModel;
using System.Windows.Forms;
using TordeLor.Component.Outlook.Native;

/// <summary>
/// The base of the trigger panels: HandleLogon binds a panel to the logon and the trigger it
/// edits (through ApplyTrigger, which the panels extend); Changed tells that the panel wrote an
/// edit into the trigger, unless notifications are off while the panel fills itself.
/// </summary>
internal class TriggerEditorBase : UserControl
{
	protected ControlBinder binder;

	protected IOutlookLogon logon;

	protected IOutlookTrigger trigger;

	private bool notify = true;

	public event EventHandler Changed;

	public virtual void HandleLogon(IOutlookLogon logon, IOutlookTrigger trigger)
	{
		ApplyTrigger(logon, trigger);
	}

	public virtual void ApplyTrigger(IOutlookLogon logon, IOutlookTrigger trigger)
	{
		this.logon = logon;
		this.trigger = trigger;
	}

	public IOutlookTrigger GetTrigger()
	{
		return this.trigger;
	}

	protected void SetNotifications(bool value)
	{
		if (this.binder != null)
		{
			if (value)
				this.binder.Resume();
			else
				this.binder.Suspend();
		}

		this.notify = value;
	}

	protected void EnableEvents(bool value)
	{
		SetNotifications(value);
	}

	protected void OnChanged()
	{
		if (this.notify && Changed != null)
			Changed(this, EventArgs.Empty);
	}
}

/// <summary>
/// Edits a trigger's delay: whether it waits, how many minutes, and whether a random part of
/// them.
/// </summary>
internal sealed class DelayEditor : UserControl
{
	private CheckBox delayCheck;

	private NumericUpDown delayMinutes;

	private CheckBox randomCheck;

	private IOutlookTrigger trigger;

	private bool loading;

	public DelayEditor()
	{
		ComponentResourceManager resources = new ComponentResourceManager(typeof(DelayEditor));
		this.delayCheck = new CheckBox { AutoSize = true, Text = resources.GetString("delayCheck.Text") };
		this.delayMinutes = new NumericUpDown { Maximum = 100000, Width = 70 };
		this.randomCheck = new CheckBox { AutoSize = true, Text = resources.GetString("randomCheck.Text") };
		FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = true };
		panel.Controls.AddRange(new Control[] { this.delayCheck, this.delayMinutes, this.randomCheck });
		this.Controls.Add(panel);

		this.delayCheck.CheckedChanged += OnChanged;
		this.delayMinutes.ValueChanged += OnChanged;
		this.randomCheck.CheckedChanged += OnChanged;
	}

	public void Bind(IOutlookLogon logon, IOutlookTrigger trigger)
	{
		this.trigger = trigger;
		this.loading = true;
		this.delayCheck.Checked = trigger.IsDelayed;
		this.delayMinutes.Value = Math.Max(0, Math.Min(trigger.Delay, (int)this.delayMinutes.Maximum));
		this.randomCheck.Checked = trigger.IsRandom;
		this.loading = false;
		UpdateState();
	}

	private void OnChanged(object sender, EventArgs e)
	{
		if (this.loading || this.trigger == null)
			return;

		this.trigger.IsDelayed = this.delayCheck.Checked;
		this.trigger.Delay = (int)this.delayMinutes.Value;
		this.trigger.IsRandom = this.randomCheck.Checked;
		UpdateState();
	}

	private void UpdateState()
	{
		this.delayMinutes.Enabled = this.randomCheck.Enabled = this.delayCheck.Checked;
	}
}
