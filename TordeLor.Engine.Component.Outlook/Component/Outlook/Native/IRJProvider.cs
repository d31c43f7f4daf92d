/*
 * Exposes one provider to COM callers as read-only data: identity and display names, user email,
 * server and mailbox, type and flag words, file paths, and binary ids as byte arrays. It links
 * back to its IRJService and IRJSessionManager, and Free, CopyTo and Clone manage its lifetime and
 * copies.
 */
namespace TordeLor.Component.Outlook.Native
{
	using Guid = System.Guid;
	
	using System;
	using System.Runtime.InteropServices;

	using IObject = System.Object;

	/// <summary>
	/// With InterfaceIsIUnknown, native callers reach members by slot in declaration order, so
	/// moving or inserting a member changes the layout they rely on.
	/// </summary>
	[Guid("B1F7A53E-562B-417B-9D6C-2E0D32190F1E"), ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	//================================================================
	// Class: IRJProvider
	//================================================================
	public interface IRJProvider {

		void Free();
		/// <summary>
		/// Takes the target instance as an argument and returns nothing, whereas Clone returns a
		/// new IRJProvider.
		/// </summary>
		void CopyTo(IRJProvider pItem);
		IRJProvider Clone();

		IRJService Service { get; }
		IRJSessionManager SessionManager { get; }

		UInt64 Id { get; }

		string DisplayName { get; }

		string ProviderDisplayName { get; }

		string UserEmail { get; }

		string Server { get; }

		string ServerDN { get; }

		string Mailbox { get; }

		uint Type { get; }

		uint Flags { get; }

		uint ResourceType { get; }

		uint ResourceFlags { get; }

		string FileName { get; }

		string OfflineStore { get; }

		/// <summary>
		/// The byte array members have no MarshalAs, so they cross the COM boundary as SAFEARRAYs,
		/// the default for arrays in COM interfaces.
		/// </summary>
		byte[] ProviderId { get; }

		byte[] EntryId { get; }

		byte[] SectionId { get; }

		byte[] ServiceId { get; }

		byte[] AdderssBookUserId { get; }

		bool IsInternal { get; }

		bool IsSystem { get; }

	}

}
