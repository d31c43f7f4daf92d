using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Major version of Outlook.
	/// </summary>
	[ComVisible(true)]
	[Guid("83BE2FC5-A0B9-48B0-B19A-7EC9ACD71612")]
	public enum OutlookVersion
	{
		/// <summary>
		/// Version 20.
		/// </summary>
		Version20 = 20,
		/// <summary>
		/// Version 19.
		/// </summary>
		Version19 = 19,
		/// <summary>
		/// Version 18.
		/// </summary>
		Version18 = 18,
		/// <summary>
		/// Version 17.
		/// </summary>
		Version17 = 17,
		/// <summary>
		/// Version 16.
		/// </summary>
		Version16 = 16,
		/// <summary>
		/// Version 15.
		/// </summary>
		Version15 = 15,
		/// <summary>
		/// Outlook 2010.
		/// </summary>
		Outlook2010 = 14,
		/// <summary>
		/// Version 13.
		/// </summary>
		Version13 = 13,
		/// <summary>
		/// Outlook 2007.
		/// </summary>
		Outlook2007 = 12,
		/// <summary>
		/// Outlook 2003.
		/// </summary>
		Outlook2003 = 11,
		/// <summary>
		/// Outlook XP.
		/// </summary>
		OutlookXP = 10,
		/// <summary>
		/// Outlook 2000.
		/// </summary>
		Outlook2000 = 9,
		/// <summary>
		/// Outlook 97.
		/// </summary>
		Outlook97 = 8,
		/// <summary>
		/// Version is unknown.
		/// </summary>
		None = 0,
	}
}
