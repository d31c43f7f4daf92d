using System.Windows.Forms;

/// <summary>
/// Holds the layout of a form's or control's children while a batch of changes is made to them:
/// the first opening call (Suspend, Start, Apply, SaveState) suspends the owner's layout and the
/// matching closing call (Resume, End, RestoreState) lays it out again. Calls nest.
/// </summary>
internal sealed class ControlBinder
{
	private readonly Control owner;

	private int depth;

	public ControlBinder(Control.ControlCollection controls)
	{
		this.owner = controls.Owner;
	}

	public void Suspend()
	{
		if (this.depth++ == 0)
			this.owner.SuspendLayout();
	}

	public void Resume()
	{
		if (this.depth > 0 && --this.depth == 0)
			this.owner.ResumeLayout(true);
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
}
