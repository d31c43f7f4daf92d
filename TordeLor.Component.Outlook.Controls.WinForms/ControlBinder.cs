using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Keeps a form's or control's children from raising their events while the code fills them: the
/// first opening call (Suspend, Start, Apply, SaveState) takes the event handlers off every control
/// below, the matching closing call (Resume, End, RestoreState) puts them back. Calls nest.
/// </summary>
internal sealed class ControlBinder
{
	private static readonly PropertyInfo EventsProperty = typeof(Component).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic);

	private readonly Control.ControlCollection controls;

	private readonly List<KeyValuePair<EventHandlerList, EventHandlerList>> saved = new List<KeyValuePair<EventHandlerList, EventHandlerList>>();

	private int depth;

	public ControlBinder(Control.ControlCollection controls)
	{
		this.controls = controls;
	}

	public void Suspend()
	{
		if (this.depth++ == 0)
			Take(this.controls);
	}

	public void Resume()
	{
		if (this.depth == 0 || --this.depth > 0)
			return;

		foreach (KeyValuePair<EventHandlerList, EventHandlerList> pair in this.saved)
			pair.Key.AddHandlers(pair.Value);
		this.saved.Clear();
	}

	public void Start()
	{
		Suspend();
	}

	public void Apply()
	{
		Suspend();
	}

	public void SaveState()
	{
		Suspend();
	}

	public void End()
	{
		Resume();
	}

	public void RestoreState()
	{
		Resume();
	}

	private void Take(Control.ControlCollection children)
	{
		foreach (Control control in children)
		{
			EventHandlerList events = (EventHandlerList)EventsProperty.GetValue(control, null);
			EventHandlerList handlers = new EventHandlerList();
			handlers.AddHandlers(events);
			events.Dispose();
			this.saved.Add(new KeyValuePair<EventHandlerList, EventHandlerList>(events, handlers));
			Take(control.Controls);
		}
	}
}
