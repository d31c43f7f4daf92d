namespace TordeLor.Engine.Component.Outlook
{
	/// <summary>
	/// Names of an item's properties that objects read through its property dictionary
	/// (IOutlookItem.ObjectProperties).
	/// </summary>
	public static class OutlookPropertyTags
	{
		public const string PR_SUBJECT = "PR_SUBJECT";
	}
}
