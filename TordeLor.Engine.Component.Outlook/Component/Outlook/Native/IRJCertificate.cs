/*
 * Exposes a certificate as raw bytes together with the user it belongs to, and a Free call for
 * releasing it.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("8F4EC9EB-5CAD-4FBC-A7F8-F7977D9334E5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJCertificate
    {
        IRJUserInfo User { get; }
        byte[] Data { get; }
        void Free();
    }
}
