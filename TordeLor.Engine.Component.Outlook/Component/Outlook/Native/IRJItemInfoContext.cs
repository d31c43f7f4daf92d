/*
 * Holds a result set whose Count is available up front and hands out item records in requests of a
 * given size.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("E8623CE1-2400-435A-BD06-BE06AE23E8B2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJItemInfoContext
    {
        int Count { get; }
        IRJItemInfo[] GetItemsInfo(uint itemCount);
    }
}
