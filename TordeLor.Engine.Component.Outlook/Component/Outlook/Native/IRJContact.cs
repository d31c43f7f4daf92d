/*
 * Extends the item contract for contacts with three settable e-mail address slots and a read-only
 * group address, each typed as IRJAddressInfo.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("BB3B6542-4448-4A91-85FE-8CCF5D1AE54F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJContact : IRJItem
    {
        IRJAddressInfo Email1 { get; set; }
        IRJAddressInfo Email2 { get; set; }
        IRJAddressInfo Email3 { get; set; }
        IRJAddressInfo Group { get; }
    }
}
