/*
 * A single autocomplete entry: a persistable property container that adds only a read-only link to
 * its session manager.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("DA654793-CF8E-44B0-86F3-2FFE475ADBA3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJAutocompleteItem : IRJPersistObject, IRJPropertyContainer
    {
        IRJSessionManager SessionManager { get; }
    }
}
