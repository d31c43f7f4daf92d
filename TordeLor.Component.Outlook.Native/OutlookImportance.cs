using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Specifies the importance of an item. 
	/// </summary>
	[Guid("51A69931-A968-4694-9627-7A5206EF3FB6")]
	public enum OutlookImportance
	{
		/// <summary>
		/// Importance is normal, like ordinary items.
		/// </summary>
		Normal = 1,
        /// <summary>
		/// Importance is high.
		/// </summary>
		High = 2,
        /// <summary>
		/// Importance is low.
		/// </summary>
		Low = 0,
	}
}
