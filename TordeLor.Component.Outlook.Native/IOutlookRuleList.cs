using System;
using TordeLor.Common;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represent interface of Outlook rule list as collection of OutlookRule objects.
	/// </summary>
	[DefaultMember("Item")]
	[Guid("45AC6C68-26E1-47AF-B7AD-1E10C5391EC0")]
	public interface IOutlookRuleList: IList<IOutlookRule>
	{
		/// <summary>
		/// Gets object from the list by specified identifier.
		/// </summary>
		/// <param name="id">Identifier of rule object inside collection.</param>
		/// <returns>Object that inherits from <c>IOutlookRule</c> interface or <b>null</b> if not found.</returns>
		IOutlookRule GetRule(Guid id);

		/// <summary>
		/// Create a copy of the object that implements this interface.
		/// </summary>
		/// <returns>Reference to cloned object that inherits from this interface.</returns>
		IOutlookRuleList Clone();
	}
}
