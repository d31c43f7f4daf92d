using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Flags of scheduler trigger.
	/// </summary>
	[Guid("A520BB73-F855-4A59-AE33-E8F06DC4A99C")]
	public enum OutlookSchedulerFlags
	{
		// Which items a scheduled run takes, as the add-in's trigger panel (TordeLor.Component.Outlook.Controls.WinForms) names them.
		AllAttachments = 4096,
		AllMails = 8192,
		FirstNew = 16384,
		/// <summary>
		/// Period is in hours.
		/// </summary>
		PeriodHours = 2048,
		/// <summary>
		/// Period is in minutes.
		/// </summary>
		PeriodMinutes = 1024,
		/// <summary>
		/// Period is in seconds.
		/// </summary>
		PeriodSeconds = 512,
		/// <summary>
		/// End date is used.
		/// </summary>
		DateTo = 256,
		/// <summary>
		/// Start date is used.
		/// </summary>
		DateFrom = 128,
		/// <summary>
		/// Saturday.
		/// </summary>
		Saturday = 64,
		/// <summary>
		/// Friday.
		/// </summary>
		Friday = 32,
		/// <summary>
		/// Thursday.
		/// </summary>
		Thursday = 16,
		/// <summary>
		/// Wednesday.
		/// </summary>
		Wednesday = 8,
		/// <summary>
		/// Tuesday.
		/// </summary>
		Tuesday = 4,
		/// <summary>
		/// Monday.
		/// </summary>
		Monday = 2,
		/// <summary>
		/// Sunday.
		/// </summary>
		Sunday = 1,
		/// <summary>
		/// No flags.
		/// </summary>
		None = 0,
	}
}
