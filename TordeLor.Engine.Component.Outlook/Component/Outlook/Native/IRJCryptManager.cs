/*
 * Fetches X.509 certificate bytes for a user entry ID, using a settable session manager, and
 * exposes Free for release.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("C8BF656D-6AF6-49E1-8914-BC03680698E1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJCryptManager
    {
        IRJSessionManager SessionManager { get; set; }

        void Free();

        byte[] GetX509CertByEntryId(byte[] userEntryId);
    }
}
