using System;
using TordeLor.Common;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represent interface of Outlook items in send&receive queue.
	/// </summary>
	[Guid("C0F8778E-ACDF-40E4-942E-E04EC28245DE")]
	public interface IOutlookQueueItem
	{
		/// <summary>
		/// Gets or sets <b>trigger</b> object, that assigned to queue item.
		/// </summary>
		/// <remarks>By default, queue item has empty trigger.</remarks>
		IOutlookTrigger Trigger { get; set; }

		/// <summary>
		/// Gets or sets <b>group</b> object, that assigned to queue item.
		/// </summary>
		/// <remarks>By default, queue item don't have any group at creation.</remarks>
		IOutlookGroup Group { get; set; }

		/// <summary>
		/// Create a copy of the object that implements this interface.
		/// </summary>
		/// <returns>Reference to cloned object that inherits from this interface.</returns>
		IOutlookQueueItem Clone();
	}
}
