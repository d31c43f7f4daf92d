/*
 * Base COM interface for the restriction types here: IRJPropertyRestriction, IRJSizeRestriction
 * and IRJSubRestriction extend it, and every IRJRestrictionManager factory returns it. It exposes
 * the kind, a raw pointer to the native form, and Clone and Destroy.
 */
namespace TordeLor.Component.Outlook.Native
{
	using Guid = System.Guid;
	
	using System;
	using System.Runtime.InteropServices;

	[Guid("9E8B5501-362C-4EEB-AA78-89DC8233ED5B"), ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	//================================================================
	// Class: IRJRestriction
	//================================================================
	public interface IRJRestriction {

		OutlookRestrictionType Type { get; }

		/// <summary>
		/// A plain IntPtr, so the native memory it points to is not tracked by the runtime.
		/// </summary>
		IntPtr NativeRestriction { get; }

		IRJRestriction Clone();

		/// <summary>
		/// Both this and CreateRestriction receive the same IRJRestrictionContext, which carries
		/// the allocator and the restriction and property totals.
		/// </summary>
		void UpdateRestrictionInfo(IRJRestrictionContext context);

		void CreateRestriction(IntPtr restrictionData, IRJRestrictionContext context);

		void Destroy();
	}
}
