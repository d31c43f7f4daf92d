using System;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;

/// <summary>
/// The add-in's session on Outlook's own thread: a logon sharing the setup's session, the loaders
/// and an executor. Create starts it; RunGroup runs a group on the message the host names, in the
/// folder it names.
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

	public void RunGroup(IOutlookGroup group, byte[] folderId, byte[] messageId, object nativeMessage)
	{
		OutlookExecutionContext context = new OutlookExecutionContext(GetLogon(), null, null);
		context.SetGroup(group);

		if (folderId != null)
			context.OverrideFolders(OutlookUtils.ConvertBytesToHexString(folderId));

		if (messageId != null)
			context.AddMessage(OutlookUtils.ConvertBytesToHexString(messageId));

		context.SetNativeMessage(nativeMessage);

		try
		{
			GetExecutor().ExecuteFolderGroup(GetFolderLoader(), context);
		}
		finally
		{
			context.Destroy();
		}
	}
}
