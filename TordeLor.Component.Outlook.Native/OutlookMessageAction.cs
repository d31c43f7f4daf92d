using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Type of service invoked action.
	/// </summary>
	[ComVisible(true)]
	[Guid("2D365727-32BF-4D53-BC38-6797D70B2C76")]
	public enum OutlookMessageAction
	{
		/// <summary>
		/// Force applications to reload storage and special folders.
		/// </summary>
		ReloadStorage = 8,
		/// <summary>
		/// Reload active folders.
		/// </summary>
		ReloadFolders = 7,
		/// <summary>
		/// Scheduler message of application.
		/// </summary>
		Scheduler = 6,
		/// <summary>
		/// Run custom associated enumerator action.
		/// </summary>
		RunCustomAction = 5,
		/// <summary>
		/// Load scheduler groups.
		/// </summary>
		ReloadGroups = 4,
		/// <summary>
		/// Hook has no information about outgoing or incoming status.
		/// </summary>
		UnknownMessage = 3,
		/// <summary>
		/// Messages delivered by provider.
		/// </summary>
		OutgoingMessage = 2,
		/// <summary>
		/// Messages delivered to provider.
		/// </summary>
		IncomingMessage = 1,
		/// <summary>
		/// No action available.
		/// </summary>
		None = 0,
	}
}
