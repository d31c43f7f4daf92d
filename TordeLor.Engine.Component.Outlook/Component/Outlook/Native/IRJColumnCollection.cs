/*
 * A read-only set of column descriptors with a count, an array snapshot and lookup by index or by
 * name. It does not derive from IRJPersistObject and declares its own Free.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("B56FE568-4960-4022-87A8-818D71FFF1A0")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJColumnCollection
    {
        void Free();

        void CopyTo(IRJColumnCollection pItem);
        IRJColumnCollection Clone();

        uint Count { get; }

        IRJColumnInfo GetItemByIndex(int itemIndex);
        IRJColumnInfo GetItemByName(string itemName);

        IRJColumnInfo[] Items { get; }
    }
}
