using System;
using TordeLor.Common;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Represent information about specific object (folder or storage) inside Outlook structure.
	/// </summary>
	[Guid("6185A303-004E-4539-A4BA-CC30860A332D")]
	public interface IOutlookStorageObject: IOutlookObject
	{
		/// <summary>
		/// Gets or sets identifier of object inside storage.
		/// </summary>
		uint Id { get; set; }

		/// <summary>
		/// Gets or sets name of object.
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// Gets or sets relative path(s) (separated by slash) of object.
		/// </summary>
		string PathName { get; set; }

		/// <summary>
		/// Gets the collection of path items that reflect folder name, display name and
		/// types parsed from full path as string.
		/// </summary>
		List<IOutlookPathItem> FullPath { get; }

		/// <summary>
		/// Gets collection of path items that reflect folder name, display name and
		/// types parsed from parent path as string.
		/// </summary>
		List<IOutlookPathItem> ParentPath { get; }

		/// <summary>
		/// Gets hash available from object full path string.
		/// </summary>
		ulong PathHash { get; }

		/// <summary>
		/// Gets hash available from object parent path string.
		/// </summary>
		ulong DisplayPathHash { get; }

		/// <summary>
		/// Gets or sets unique identifier that was detected during execution of enumeration.
		/// </summary>
		ushort UniqueId { get; set; }

		/// <summary>
		/// Gets or sets check state of folder in the user interface.
		/// </summary>
		OutlookCheckState CheckState { get; set; }

		/// <summary>
		/// Gets or sets type of underlying Outlook folder.
		/// </summary>
		OutlookFolderType FolderType { get; set; }

		/// <summary>
		/// Gets or sets main type of items that are stored in folder.
		/// </summary>
		OutlookItemType ItemType { get; set; }

#region IOutlookStorageObject

		/// <summary>
		/// Append path strings and calculate hashes.
		/// </summary>
		/// <param name="pathName">Folder name of object.</param>
		/// <param name="displayName">Display name of object.</param>
		/// <param name="folderType">Type of folder of object.</param>
		/// <param name="itemType">Main items type of folder of object.</param>
		/// <param name="uniqueId">Enumerated object identifier if called on folder.</param>
		void AppendPath(string pathName, string displayName, OutlookFolderType folderType, OutlookItemType itemType, ushort uniqueId);

		/// <summary>
		/// Append existing path items as default folder names.
		/// </summary>
		/// <param name="pathItems">Collection of path items that should appended.</param>
		/// <remarks>This method calculates hashes from directly specified folder names.</remarks>
		void AppendPath(List<IOutlookPathItem> pathItems);

		/// <summary>
		/// Append existing path item as default folder name.
		/// </summary>
		/// <param name="item">Path item that should appended.</param>
		/// <remarks>This method calculates hashes from directly specified folder name.</remarks>
		void AppendPath(IOutlookPathItem item);

		/// <summary>
		/// Reset path that contains full and parent path lists and cleat path and display path strings.
		/// </summary>
		void ResetPath();

#endregion // IOutlookStorageObject
	}
}
