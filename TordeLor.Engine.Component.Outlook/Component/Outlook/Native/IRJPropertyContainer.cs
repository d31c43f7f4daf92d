/*
 * Declares property access shared by folders, items, attachments and autocomplete entries. It
 * provides get, set, delete and type queries keyed either by 32-bit tag or by name, bulk loading
 * of named properties, saving, and access to the underlying native object and property set.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("DD213C8F-42CC-4B85-84FA-5C0EF1999CE0")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJPropertyContainer : IRJPersistObject
    {
        void CopyTo(IRJPropertyContainer pItem);
        IRJPropertyContainer Clone();

        bool IsNativeEmpty { get; }

        /// <summary>
        /// Native is marshalled as a bare IUnknown pointer in both directions rather than as a
        /// VARIANT.
        /// </summary>
        object Native
        {
            [return: MarshalAs(UnmanagedType.IUnknown)] get;
            [param: MarshalAs(UnmanagedType.IUnknown)] set;
        }

        object GetProperty(uint itemTag);
        void SetProperty(uint itemTag, object itemValue);
        void DeleteProperty(uint propertyTag);
        OutlookPropertyType GetPropertyType(uint itemTag);

        object GetProperty(string propertyName);
        void SetProperty(string propertyName, object itemValue);
        void DeleteProperty(string propertyName);
        OutlookPropertyType GetPropertyType(string propertyName);

        void LoadProperties(string[] itemProperties);
        void SaveChanges(bool keepOpen);

        IRJNativeProperties Properties { get; }
    }
}
