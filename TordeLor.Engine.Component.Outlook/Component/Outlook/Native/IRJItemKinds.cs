using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    // The host's item kinds that StaticLoaders creates by object type; no member of theirs is
    // called here beyond IRJItem's.

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJAppointment : IRJItem
    {
    }

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJTask : IRJItem
    {
    }

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJJournal : IRJItem
    {
    }

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJNote : IRJItem
    {
    }
}
