/*
 * Extends the lifecycle contract with a settable session manager and an AddPersistObject method
 * that accepts other persistable objects.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("2B5C075C-9DA5-46D7-A4A9-E3898C2A598C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJPersistStorage : IRJPersistObject
    {
        IRJSessionManager SessionManager { get; set; }

        void AddPersistObject(IRJPersistObject persistObject);
    }
}
