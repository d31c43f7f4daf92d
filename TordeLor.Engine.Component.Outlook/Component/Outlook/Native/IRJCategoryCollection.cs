/*
 * Declares a persistable collection of categories addressed by position, with lookup by index or
 * by name and with insert, replace and delete by index.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("38383853-75AB-4758-A696-E30DDCEFFF21")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJCategoryCollection : IRJPersistObject
    {
        void CopyTo(IRJCategoryCollection pItem);
        IRJCategoryCollection Clone();

        uint Count { get; }
        IRJCategory[] Items { get; }

        IRJCategory GetItemByIndex(int itemIndex);
        IRJCategory GetItemByName(string itemName);

        void Delete(int categoryIndex);

        int Insert(int categoryIndex, IRJCategory categoryItem);

        /// <summary>
        /// Replace returns an int here, whereas the autocomplete collection's Replace returns the
        /// item itself.
        /// </summary>
        int Replace(int categoryIndex, IRJCategory categoryItem);
    }
}
