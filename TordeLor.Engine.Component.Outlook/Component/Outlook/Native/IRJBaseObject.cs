/*
 * Exposes only one read-only raw pointer, so callers receive an unmanaged address with no type
 * information attached.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("E49EE051-D197-4ADC-8BC8-E0486F1E79CF")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJBaseObject
    {
        IntPtr BaseObject { get; }
    }
}
