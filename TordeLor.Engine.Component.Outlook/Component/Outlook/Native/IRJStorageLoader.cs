/*
 * Finds and opens storages for a session: by UInt64 id, by entry id bytes, or by name plus unique
 * id; it opens one from a file path with a password and a Unicode choice, or a private one from
 * server and user DNs. It exposes all storages, the default storage and a settable current
 * storage.
 */
namespace TordeLor.Component.Outlook.Native
{
	using Guid = System.Guid;

	using System;
	using System.Runtime.InteropServices;

	[Guid("31B6D4FE-966C-4871-ADFD-74455633EC09"), ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	//================================================================
	// Class: IRJStorageLoader
	//================================================================
	public interface IRJStorageLoader : IRJPersistObject, IRJPersistStorage {		

		IRJStorageInfo GetStorageById(UInt64 id);

		IRJStorageInfo GetStorageByEntryId(byte[] id);

		IRJStorageInfo GetStorageByName(string storageName, UInt16 storageUniqueId);

		IRJStorageInfo OpenStorage(string storageName, string storagePath, string storagePassword, bool storageUnicode);

		IRJStorageInfo OpenPrivateStorage(string storageServerDN, string storageUserDN);

		IRJStorageCollection Storages { get; }

		IRJStorageInfo DefaultStorage { get; }

		IRJStorageInfo CurrentStorage { get; set; }

	}

}
