using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Check state that may be assigned to storage and folder objects.
	/// </summary>
	[Guid("7553065E-DEDD-46EE-A523-CA11FFA2DD06")]
	public enum OutlookCheckState
	{
		/// <summary>
		/// Check children only
		/// </summary>
		OnlyChildren = 4,
		/// <summary>
		/// Check children
		/// </summary>
		ChildrenCheck = 3,
		/// <summary>
		/// Simple check
		/// </summary>
		SimpleCheck = 2,
		/// <summary>
		/// Checked
		/// </summary>
		CompleteCheck = 1,
		/// <summary>
		/// Unhecked
		/// </summary>
		Unchecked = 0,
	}
}
