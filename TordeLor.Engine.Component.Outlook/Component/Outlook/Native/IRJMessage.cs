/*
 * Extends the item contract for mail messages with sender and recipient addresses, a secure flag,
 * body access by body type, and MIME import and export through a COM IStream.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    // Inside the namespace: the MAPI stand-in's IStream in the global namespace would win otherwise.
    using IStream = System.Runtime.InteropServices.ComTypes.IStream;

    [ComVisible(true)]
    [Guid("F1E13C7A-1113-473C-A1C1-AAB0BDEC1D9B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJMessage : IRJItem
    {
        IRJAddressInfo From { get; set; }
        IRJAddressInfo Sender { get; set; }

        bool IsSecure { get; }

        IRJAddressCollection To { get; set; }
        IRJAddressCollection Cc { get; set; }
        IRJAddressCollection Bcc { get; set; }
        IRJAddressCollection ReplyTo { get; set; }

        OutlookBodyType BodyType { get; }
        /// <summary>
        /// GetBody and SetBody take the body type on each call, separately from the read-only
        /// BodyType property.
        /// </summary>
        string GetBody(OutlookBodyType itemBodyType);
        void SetBody(OutlookBodyType itemBodyType, string bodyValue);

        void GetMime(IStream mimeData, bool useHeaders);
        void SetMime(IStream mimeData, bool useHeaders);
    }
}
