/*
 * Describes a mail profile bound to a settable session manager. It exposes the entry ID, names,
 * home server details, configured services as all, Exchange and PST lists, and the public folder.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("90C99673-7770-4152-9848-D60C56D3DA9A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJProfile
    {
        void Free();

        IRJSessionManager SessionManager { get; set; }

        byte[] EntryId { get; }

        string Name { get; }
        string User { get; }

        string DisplayName { get; }

        string HomeServer { get; }
        string HomeServerDN { get; }

        string UnresolvedName { get; }
        string UnresolvedServer { get; }

        IRJService[] Services { get; }

        IRJService[] ExchangeServices { get; }
        IRJService[] PstServices { get; }

        IRJFolderInfo PublicFolder { get; }

        /// <summary>
        /// A service is looked up by a 64-bit ID with an RJIdType selector. SearchPstFile and
        /// CreatePstFile return an IRJProvider rather than an IRJService.
        /// </summary>
        IRJService GetServiceById(UInt64 serviceId, RJIdType idType);

        void RemoveService(IRJService itemService);

        IRJService GetDefaultExchangeService();

        IRJProvider SearchPstFile(string serviceFilename);

        IRJProvider CreatePstFile(string serviceDisplayName, string servicePassword, string serviceFilename);
    }
}
