/*
 * A read-only descriptor of one column: its property type, 32-bit tag, position index and name,
 * none of which can be set through this interface.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("50CC637E-FBCA-4544-BEA8-156922A06F43")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJColumnInfo
    {
        OutlookPropertyType Type { get; }
        uint Tag { get; }
        int Index { get; }
        string Name { get; }
    }
}
