/*
 * Lists storages as an IRJStorageInfo array with a UInt32 Count, and finds one by id bytes with an
 * RJIdType, by index, or by name plus a UInt16 unique id. CopyTo and Clone copy the collection.
 */
namespace TordeLor.Component.Outlook.Native
{
	using Guid = System.Guid;

	using System;
	using System.Runtime.InteropServices;

	[Guid("7B88FDE1-DE0D-4DC8-BB22-6DF4B97754C7"), ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	//================================================================
	// Class: IRJStorageCollection
	//================================================================
	public interface IRJStorageCollection : IRJPersistObject {

		void CopyTo(IRJStorageCollection pItem);
		IRJStorageCollection Clone();

		UInt32 Count { get; }

		IRJStorageInfo[] Items { get; }

		IRJStorageInfo GetItemById(byte[] itemId, RJIdType idType);

		IRJStorageInfo GetItemByIndex(int itemIndex);

		IRJStorageInfo GetItemByName(string itemName, UInt16 storageUniqueId);

	}
}
