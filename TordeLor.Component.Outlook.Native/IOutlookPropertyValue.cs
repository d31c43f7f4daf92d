using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represent interface of Outlook property value object.
	/// </summary>
	[Guid("7E35F97A-A808-4364-890B-B440671B6992")]
	public interface IOutlookPropertyValue
	{
		/// <summary>
		/// Gets or sets tag identifier of property value.
		/// </summary>
		uint Tag { get; set; }

		/// <summary>
		/// Gets or sets binary data of property value.
		/// </summary>
		byte[] DataValue { get; set; }
	}
}
