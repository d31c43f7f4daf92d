using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Flags that may be assigned to message IPM entry.
	/// </summary>
	[Guid("4913CFCD-EDA6-4C6A-9C89-5E5A2134DA72")]
	public enum OutlookMessageFlags
	{
		/// <summary>
		/// Message has attachment.
		/// </summary>
		HasAttach = 16,
		/// <summary>
		/// Warn message is unsent.
		/// </summary>
		Unsent = 8,
		/// <summary>
		/// Message in outgoing queue.
		/// </summary>
		Submit = 4,
		/// <summary>
		/// Message has not been modified.
		/// </summary>
		Unmodified = 2,
		/// <summary>
		/// Message has been read.
		/// </summary>
		Read = 1,
		/// <summary>
		/// No backed-up flags.
		/// </summary>
		None = 0,
	}
}
