using System;
using TordeLor.Common;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represent detected special folders inside Outlook storage.
	/// </summary>
	[Guid("5C4671B1-6A4F-4100-8DA3-28F47AA4576E")]
	public interface IOutlookStorageInfo: IOutlookStorageObject
	{
		/// <summary>
		/// Gets or sets value indicating that Outlook storage is amended with special message folders.
		/// </summary>
		bool IsLoaded { get; set; }

		/// <summary>
		/// Gets value indicating that this storage information matches to the default one.
		/// </summary>
		bool IsDefault { get; }

		/// <summary>
		/// Gets value indicating that this storage information matches to the publick one.
		/// </summary>
		bool IsPublic { get; }

		/// <summary>
		/// Gets or sets value indicating that storage is defined as on-line.
		/// </summary>
		bool IsOnlineMode { get; set; }

		/// <summary>
		/// Gets or sets the service entry identifier of storage service.
		/// </summary>
		byte[] ServiceEntryId { get; set; }

		/// <summary>
		/// Gets service entry identifier hash.
		/// </summary>
		ulong ServiceEntryHash { get; }

		/// <summary>
		/// Gets or sets record key of storage.
		/// </summary>
		byte[] RecordKey { get; set; }

		/// <summary>
		/// Gets hash of storage record key.
		/// </summary>
		ulong RecordKeyHash { get; }

#region IOutlookStorageInfo

		/// <summary>
		/// Updates special folder identifier hash and type.
		/// </summary>
		/// <param name="folder">Folder object instance to update.</param>
		void UpdateSpecialFolderId(IOutlookFolderInfo folder);

		/// <summary>
		/// Get folder identifier of message class.
		/// </summary>
		/// <param name="folderType">Type of folder.</param>
		/// <returns>Identifier of folder.</returns>
		uint GetSpecialFolderId(OutlookFolderType folderType);

		/// <summary>
		/// Create a copy of the object that implements this interface.
		/// </summary>
		/// <returns>Reference to cloned object that inherits from this interface.</returns>
		IOutlookStorageInfo Clone();

#endregion // IOutlookStorageInfo
	}
}
