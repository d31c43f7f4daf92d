using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Event that occurs in Outlook storage.
	/// </summary>
	[ComVisible(true)]
	[Guid("237288D7-E890-471C-BDF2-AB15A1DB4467")]
	public enum OutlookStorageEvent
	{
		/// <summary>
		/// Folder was copied.
		/// </summary>
		FolderCopied = 4,
		/// <summary>
		/// Folder was moved.
		/// </summary>
		FolderMoved = 3,
		/// <summary>
		/// Folder was deleted.
		/// </summary>
		FolderDeleted = 2,
		/// <summary>
		/// Folder was created.
		/// </summary>
		FolderCreated = 1,
		/// <summary>
		/// No event.
		/// </summary>
		None = 0,
	}
}
