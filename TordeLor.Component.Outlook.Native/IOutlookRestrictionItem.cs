using System;
using TordeLor.Common;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represent interface of Outlook restriction item (condition) object.
	/// </summary>
	[Guid("7F56A50A-FB04-4536-BEEE-75F68BCA36C8")]
	public interface IOutlookRestrictionItem
	{
		/// <summary>
		/// Gets or sets type of restriction.
		/// </summary>
		/// <remarks>By default, restriction is empty of type <b>None</b>.</remarks>
		OutlookRestrictionType Type { get; set; }

		/// <summary>
		/// Gets or sets relation operator of restriction.
		/// </summary>
		OutlookRestrictionRelop Relop { get; set; }

		/// <summary>
		/// Gets or sets value of restriction.
		/// </summary>
		object Value { get; set; }

		/// <summary>
		/// Create a copy of the object that implements this interface.
		/// </summary>
		/// <returns>Reference to cloned object that inherits from this interface.</returns>
		IOutlookRestrictionItem Clone();
	}
}
