/*
 * A restriction node that identifies one property by 32-bit tag or by name, both settable, and has
 * no value to compare against.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("1A2C7BE4-86EE-4814-BAB1-BB370BB8936A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJExistRestriction : IRJRestriction
    {
        uint Tag { get; set; }
        string Name { get; set; }
    }
}
