/*
 * Declares a persistable list of autocomplete entries tied to a session manager. It supports copy
 * and clone, lookup by index or by name, index-based insert, replace and delete, and serialization
 * to and from a COM IStream.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    // Inside the namespace: the MAPI stand-in's IStream in the global namespace would win otherwise.
    using IStream = System.Runtime.InteropServices.ComTypes.IStream;

    [ComVisible(true)]
    [Guid("C8046ACD-D1BA-4F55-81A1-FD22C4ADBFCE")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJAutocomplete : IRJPersistObject
    {
        IRJSessionManager SessionManager { get; }

        void CopyTo(IRJAutocomplete pItem);
        IRJAutocomplete Clone();

        uint Count { get; }
        IRJAutocompleteItem[] Items { get; }

        IRJAutocompleteItem GetItemByIndex(int itemIndex);
        IRJAutocompleteItem GetItemByName(string itemName);

        IRJAutocompleteItem Create(IRJAutocompleteItem autocompleteItem);

        /// <summary>
        /// GetData takes a mode2010 flag that SetData lacks, so the two stream calls do not have
        /// matching parameters.
        /// </summary>
        void GetData(IStream autocompleteStream, bool mode2010);
        void SetData(IStream autocompleteStream);

        void Delete(int autocompleteIndex);
        /// <summary>
        /// Insert returns an int while Replace returns the item, so only Insert hands back a
        /// position.
        /// </summary>
        int Insert(int autocompleteIndex, IRJAutocompleteItem autocompleteItem);
        IRJAutocompleteItem Replace(int autocompleteIndex, IRJAutocompleteItem autocompleteItem);
    }
}
