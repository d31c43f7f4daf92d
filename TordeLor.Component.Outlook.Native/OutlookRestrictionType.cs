using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Type of restriction (condition).
	/// </summary>
	[Guid("58869587-B6A5-48DE-8A3E-2D64556E01D1")]
	public enum OutlookRestrictionType
	{
		/// <summary>
		/// Item has attachments.
		/// </summary>
		HasAttachments = 3,
		/// <summary>
		/// Item date is up to specified date.
		/// </summary>
		DateTo = 2,
		/// <summary>
		/// Item date is from specified date.
		/// </summary>
		DateFrom = 1,
		/// <summary>
		/// Empty restriction.
		/// </summary>
		None = 0,
		// The Outlook component's (TordeLor.Engine.Component.Outlook) restriction that takes all items.
		AllItems = 4,
	}
}
