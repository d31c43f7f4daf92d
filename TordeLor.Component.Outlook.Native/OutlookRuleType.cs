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
	}
}
