using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Type of object inside Outlook storage structure.
	/// </summary>
	[Guid("646746B6-6CA9-4F5F-94A9-C799B7356AF3")]
	public enum OutlookStorageType
	{
		/// <summary>
		/// Folder object.
		/// </summary>
		Folder = 3,
		/// <summary>
		/// Storage object.
		/// </summary>
		Storage = 2,
		/// <summary>
		/// Root object.
		/// </summary>
		Root = 1,
		/// <summary>
		/// Object type is unknown.
		/// </summary>
		Unknown = 0,
	}
}
