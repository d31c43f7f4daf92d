using System;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;

/// <summary>
/// The add-in's session on Outlook's own thread: a logon sharing the setup's session, the loaders
/// and an executor. Create starts it; RunGroup (the base's) runs a group on the message the host
/// names, in the folder it names.
/// </summary>
internal sealed class OutlookSession : OutlookSessionBase
{
	public OutlookSession(IOutlookSetup setup)
		: base(setup)
	{
	}

	public void Create()
	{
		InitializeSession(false);
	}
}
