/*
 * A restriction node that holds a property tag, a 32-bit mask and a mask type, all settable after
 * creation.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("AF24D78A-F158-4BA8-A6DC-28C9EB2E3E4B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJBitMaskRestriction : IRJRestriction
    {
        OutlookRestrictionBitMaskType MaskType { get; set; }
        uint Tag { get; set; }
        uint Mask { get; set; }
    }
}
