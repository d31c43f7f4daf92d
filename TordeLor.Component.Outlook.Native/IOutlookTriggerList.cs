using System;
using TordeLor.Common;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represent interface of Outlook trigger list as collection of OutlookTrigger objects.
	/// </summary>
	[Guid("D3AFA6B5-9040-40DC-9E9A-BAEB793B5532")]
	[System.Reflection.DefaultMember("Item")]
	public interface IOutlookTriggerList: IList<IOutlookTrigger>
	{
		/// <summary>
		/// Gets object from the list by specified identifier.
		/// </summary>
		/// <param name="id">Identifier of trigger object inside collection.</param>
		/// <returns>Object that inherits from <c>IOutlookTrigger</c> interface or <b>null</b> if not found.</returns>
		IOutlookTrigger GetTrigger(Guid id);

		/// <summary>
		/// Create a copy of the object that implements this interface.
		/// </summary>
		/// <returns>Reference to cloned object that inherits from this interface.</returns>
		IOutlookTriggerList Clone();
	}
}
