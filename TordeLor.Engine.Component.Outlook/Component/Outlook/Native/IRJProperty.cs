/*
 * Describes one property with its type, tag, index, name, column descriptor, value, and dirty and
 * deleted flags.
 */
using System;
using System.Runtime.InteropServices;
namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("A2433B10-DEC0-4B85-B508-B3C0C260BDEC")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJProperty
    {
        void Free();

        void CopyTo(IRJProperty pItem);
        IRJProperty Clone();

        /// <summary>
        /// This CopyTo overload targets a raw native pointer and takes an IRJAllocator alongside
        /// it, unlike the first overload, which copies into another IRJProperty.
        /// </summary>
        void CopyTo(IntPtr nativeValue, IRJAllocator propertyAllocator);

        bool IsDirty { get; }
        bool IsDeleted { get; }

        IRJColumnInfo ColumnInfo { get; }

        OutlookPropertyType Type { get; }
        uint Tag { get; }
        int Index { get; }
        string Name { get; }

        object Value { get; set; }
    }
}
