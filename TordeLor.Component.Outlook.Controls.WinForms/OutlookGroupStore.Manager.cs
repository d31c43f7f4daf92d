using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;

sealed partial class OutlookGroupStore
{
	/// <summary>
	/// An empty store of the logon's groups: the group list and the pending list (the groups made
	/// from schema files, run by hand).
	/// </summary>
	public OutlookGroupStore(IOutlookLogon logon)
	{
		SetLogon(logon);
		SetGroups(new OutlookGroupList());
		SetPendingGroups(new OutlookGroupList());
	}

	/// <summary>
	/// The list the rule form's edited groups go back to: the pending groups, which the rule form
	/// runs.
	/// </summary>
	public IOutlookGroupList GetManager()
	{
		return GetPendingGroups();
	}
}
