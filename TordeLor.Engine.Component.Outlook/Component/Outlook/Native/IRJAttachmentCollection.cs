/*
 * Declares a persistable attachment collection owned by an item, with a count, an array snapshot,
 * and lookup by index or by name.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("806590E7-7E69-4704-A5CC-47F661021029")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJAttachmentCollection : IRJPersistObject
    {
        void CopyTo(IRJAttachmentCollection pItem);
        IRJAttachmentCollection Clone();

        IRJItem Parent { get; }
        uint Count { get; }
        IRJAttachment[] Items { get; }

        IRJAttachment GetItemByIndex(int itemIndex);
        IRJAttachment GetItemByName(string itemName);

        /// <summary>
        /// Create, Replace and Delete take attachment objects rather than indexes, unlike the
        /// category and autocomplete collections, which work by position.
        /// </summary>
        IRJAttachment Create(IRJAttachment attachment);

        IRJAttachment Replace(IRJAttachment oldAttachment, IRJAttachment newAttachment);
        void Delete(IRJAttachment deletedAttachment);
    }
}
