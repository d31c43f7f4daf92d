/*
 * Exposes one service of a profile to COM callers and holds its IRJProvider list. Besides identity
 * data, it finds providers through SearchSystemProvider and SearchMailbox, removes a given
 * provider, and creates a mailbox provider from a display name, a user DN and home server values.
 */
namespace TordeLor.Component.Outlook.Native
{
	using Guid = System.Guid;
	
	using System;
	using System.Runtime.InteropServices;

	using IObject = System.Object;

	[Guid("8360A850-DB1F-4F22-8DF9-EDE27AC4CFD2"), ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	//================================================================
	// Class: IRJService
	//================================================================
	public interface IRJService {

		void Free();
		void CopyTo(IRJService pItem);
		IRJService Clone();

		IRJProfile Profile { get; }
		IRJSessionManager SessionManager { get; }

		UInt64 Id { get; }

		string Name { get; }
		
		string DisplayName { get; }

		/// <summary>
		/// bool members cross COM as VARIANT_BOOL, the default for bool in COM interfaces.
		/// </summary>
		bool IsLegacy { get; }
		bool IsInternal { get; }

		byte[] SectionId { get; }

		byte[] ServiceId { get; }

		uint ResourceFlags { get; }

		IRJProvider[] Providers { get; }

		IRJProvider SearchSystemProvider();

		void RemoveProvider(IRJProvider pProvider);

		IRJProvider SearchMailbox(string itemDN, bool mailboxPrimary);

		IRJProvider CreateMailbox(string itemDisplayName, string itemUserDN, string itemHomeServer, string vsHomeServerDN);
	}
}
