using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Type of update action.
	/// </summary>
	[Guid("933D29D0-C82E-450F-AD2E-4A84C60A2D61")]
	public enum OutlookUpdateAction
	{
		/// <summary>
		/// Delete entry.
		/// </summary>
		Delete = 2,
		/// <summary>
		/// Replace entry.
		/// </summary>
		Replace = 1,
		/// <summary>
		/// Insert entry.
		/// </summary>
		Insert = 0,
	}
}
