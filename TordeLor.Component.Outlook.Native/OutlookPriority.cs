using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Specifies the level of priority that has been set for the item. 
	/// </summary>
	[Guid("64019063-5EE8-461E-87BF-053589099D0D")]
	public enum OutlookPriority
	{
		/// <summary>
		/// Priority is urgent.
		/// </summary>
		Urgent = 1,
		/// <summary>
		/// Priority is normal, like ordinary items.
		/// </summary>
		Normal = 0,
		/// <summary>
		/// Priority is non urgent.
		/// </summary>
		NonUrgent = -1,
	}
}
