using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Specific type of item object stored in message.
	/// </summary>
	[Guid("CF09682B-85F3-4A32-A244-7D4B308BA765")]
	public enum OutlookItemObjectType
	{
		/// <summary>
		/// Item object type is ContactItem e-mail3.
		/// </summary>
		ContactEmail3 = 3,
		/// <summary>
		/// Item object type is ContactItem e-mail2.
		/// </summary>
		ContactEmail2 = 2,
		/// <summary>
		/// Item object type is ContactItem e-mail1.
		/// </summary>
		ContactEmail1 = 1,
		/// <summary>
		/// Item object type is unspecified.
		/// </summary>
		None = 0,
	}
}
