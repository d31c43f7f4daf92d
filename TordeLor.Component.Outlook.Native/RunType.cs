using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Execution type of objects.
	/// </summary>
	[Guid("6A400D45-4F9E-4574-9FE6-929EB46BA097")]
	public enum RunType
	{
		/// <summary>
		/// Maximal value for enumeration use.
		/// </summary>
		MaxType = 6,
		/// <summary>
		/// Post item utilities have to be executed.
		/// </summary>
		PostUtil = 5,
		/// <summary>
		/// Internal special message rules.
		/// </summary>
		MessageRule = 4,
		/// <summary>
		/// Internal special folder rules.
		/// </summary>
		FolderRule = 3,
		/// <summary>
		/// Internal special storage rules.
		/// </summary>
		StorageRule = 2,
		/// <summary>
		/// Main rules that has been selected or may be executed.
		/// </summary>
		MainRule = 1,
		/// <summary>
		/// Pre-Execute utilities have to be executed.
		/// </summary>
		PreUtil = 0,
	}
}
