/*
 * Looks up users for a session by ulong id or by entry id bytes, returning IRJUserInfo; the ulong
 * id has the same type as IRJUserInfo.Id.
 */
namespace TordeLor.Component.Outlook.Native
{
	using Guid = System.Guid;

	using System;
	using System.Runtime.InteropServices;

  [Guid("98E42C00-DFD8-48B5-89D3-CD73C392DDF0"), ComVisible(true)]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  //================================================================
  // Class: IRJUserManager
  //================================================================
  public interface IRJUserManager {

    IRJSessionManager SessionManager { get; set; }

    void Free();

    IRJUserInfo GetUserById(ulong userId);

    IRJUserInfo GetUserByEntryId(byte[] userEntryId);

  }

}
