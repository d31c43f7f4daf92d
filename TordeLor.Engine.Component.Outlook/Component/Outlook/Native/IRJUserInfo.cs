/*
 * Describes one user to COM callers: numeric id, entry id, display name, address type and address,
 * email, aliases and certificates. IRJUserManager lookups return it, and
 * IRJSessionManager.CreateSecureMessage takes an array of it.
 */
namespace TordeLor.Component.Outlook.Native
{
	using Guid = System.Guid;

	using System;
	using System.Runtime.InteropServices;

  [Guid("1726A333-02BF-420B-B225-D4BF1B86397A"), ComVisible(true)]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	//================================================================
	// Class: IRJUserInfo
	//================================================================
	public interface IRJUserInfo {

    IRJSessionManager SessionManager { get; set; }

    void Free();

		UInt64 Id { get; }

		byte[] EntryId { get; }

    string DisplayName { get; }

		string AddressType { get; }

		string Address { get; }

		string Email { get; }

    string[] Aliases { get; }

		IRJCertificate[] Certificates { get; }

  }

}
