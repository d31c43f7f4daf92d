/*
 * Describes one attachment as a COM object that is both persistable and a property container. It
 * exposes naming, size, method and visibility flags, a reference to its owning collection and an
 * optional embedded item.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    // Inside the namespace: the MAPI stand-in's IStream in the global namespace would win otherwise.
    using IStream = System.Runtime.InteropServices.ComTypes.IStream;

    [ComVisible(true)]
    [Guid("F20B6D83-F1D5-461A-82CA-2517F360ED1A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJAttachment : IRJPersistObject, IRJPropertyContainer
    {
        int Id { get; set; }
        IRJItem Embedded { get; }
        IRJAttachmentCollection Parent { get; }
        OutlookAttachmentMethod Method { get; set; }
        string DisplayName { get; set; }
        string FileName { get; set; }
        string FilePath { get; set; }
        int Size { get; set; }
        bool IsHidden { get; set; }
        bool IsInline { get; set; }
        /// <summary>
        /// Content passes through a caller-supplied COM IStream in both directions rather than as a
        /// byte array.
        /// </summary>
        void GetData(IStream contentData);
        void SetData(IStream contentData);
    }
}
