/*
 * A persistable set of properties keyed by 32-bit tag. It offers the items, raw values and column
 * descriptors, lookup by tag, index or name, and get, set, delete and update operations.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("2BF54A5F-93CB-44AD-88FE-5536BD6556C5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJNativeProperties : IRJPersistObject
    {
        void CopyTo(IRJNativeProperties pItem);
        IRJNativeProperties Clone();

        uint Count { get; }

        IRJProperty[] Items { get; }
        object[] Values { get; }

        IRJColumnCollection Columns { get; }

        IRJProperty GetItemByTag(uint itemTag);
        IRJProperty GetItemByIndex(int itemIndex);
        IRJProperty GetItemByName(string itemName);

        /// <summary>
        /// Get and Set move plain object values by tag, while Update takes a whole IRJProperty.
        /// </summary>
        object Get(uint itemTag);

        void Set(uint itemTag, object itemValue);
        void Delete(uint propertyTag);

        void Update(IRJProperty updateItem);
    }
}
