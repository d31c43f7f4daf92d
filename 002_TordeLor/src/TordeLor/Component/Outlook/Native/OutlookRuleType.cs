using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Type of rule object.
	/// </summary>
	[Guid("089660D2-A633-46E8-9AA2-1C9DFB025588")]
	[ComVisible(true)]
	public enum OutlookRuleType
	{
		/// <summary>
		/// Utility.
		/// </summary>
		Utility = 1,
		/// <summary>
		/// Rule.
		/// </summary>
		Rule = 0,
		// The Outlook component's (005) names: a rule run on received items, and a rule run on demand.
		Addin = 2,
		Classic = 3,
	}
}
