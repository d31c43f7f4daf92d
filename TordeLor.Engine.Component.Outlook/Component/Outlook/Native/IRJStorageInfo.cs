/*
 * Describes one message storage to COM callers: state flags, names, binary ids, its provider and
 * account, and its root, shared root and search folders. It also reads item counts and sizes,
 * resolves special folders by OutlookFolderType, reads and writes autocomplete data and
 * categories, and has a Remove method that returns a string.
 */
namespace TordeLor.Component.Outlook.Native
{
	using Guid = System.Guid;

	using System;
	using System.Runtime.InteropServices;

  [Guid("D38B4FB5-A2F5-467E-B6FB-6161E1F5166B"), ComVisible(true)]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  //================================================================
  // Class: IRJStorageInfo
  //================================================================
  public interface IRJStorageInfo : IRJPersistObject, IRJPropertyContainer {
		
		IRJAccount Account { get; }
		IRJSessionManager SessionManager { get; }

		UInt64 Id { get; }

		/// <summary>
		/// A UInt16, the same type that IRJStorageLoader.GetStorageByName and
		/// IRJStorageCollection.GetItemByName take beside a name.
		/// </summary>
		UInt16 UniqueId { get; }

		bool IsOnline { get; set; }

		bool IsUnicode { get; }

		bool IsDefault { get; }

		bool IsShared { get; }

		bool IsPublic { get; }

		bool IsDeleted { get; }

		bool IsPrivate { get; }

		bool IsPrimary { get; }

		bool IsDelegate { get; }

		bool IsDisabled { get; }

		bool IsValid { get; }

		string Name { get; }

		string MailboxDN { get; }

		string FileName { get; }

		byte[] EntryId { get; }

		byte[] OriginalEntryId { get; }

		byte[] ServiceId { get; }

		byte[] ProviderId { get; }

		byte[] RecordKey { get; }

		uint SupportMask { get; }

		IRJProvider Provider { get; }

		IRJFolderInfo RootFolder { get; }

		IRJFolderInfo SharedRootFolder { get; }

		IRJFolderCollection SearchFolders { get; }

		IRJCategoryCollection Categories { get; set; }

		IRJAutocomplete GetAutocomplete();

		void SetAutocomplete(IRJAutocomplete autocompleteItem, bool mode2010);

		/// <summary>
		/// Fills four values in one call: local and server totals plus local and server unread,
		/// selected by queryFlags; GetItemsSize returns the same four as UInt64.
		/// </summary>
		void GetItemsCount(RJQueryFlags queryFlags, out UInt32 localCount, out UInt32 serverCount, out UInt32 localUnreadCount, out UInt32 serverUnreadCount);

		void GetItemsSize(RJQueryFlags queryFlags, out UInt64 localSize, out UInt64 serverSize, out UInt64 localUnreadSize, out UInt64 serverUnreadSize);

		IRJFolderInfo GetSpecialFolder(OutlookFolderType specialFolderType);

		/// <summary>
		/// Takes a UInt64 id, the same type as Id here and as IRJStorageLoader.GetStorageById
		/// takes.
		/// </summary>
		OutlookFolderType GetSpecialFolderType(UInt64 id);

		IRJCheckItem CreateCheckItem();

		string Remove();

	}

}
