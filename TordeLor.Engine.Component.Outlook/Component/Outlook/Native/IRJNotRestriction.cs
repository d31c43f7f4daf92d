/*
 * A restriction node that wraps exactly one settable child restriction, unlike the array-based And
 * and Or nodes.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("1CE7379E-8377-4DA6-9957-B75E9C10D0C4")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJNotRestriction : IRJRestriction
    {
        IRJRestriction Restriction { get; set; }
    }
}
