/*
 * Wraps another IRJRestriction under an OutlookSubRestrictionType; both are settable, and
 * IRJRestrictionManager.CreateSubRestriction takes the same pair, so any restriction kind can be
 * nested.
 */
namespace TordeLor.Component.Outlook.Native
{
	using Guid = System.Guid;

	using System;
	using System.Runtime.InteropServices;

	[Guid("2D0EBE21-042A-4C78-9E40-E6783E3EB262"), ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	//================================================================
	// Class: IRJSubRestriction
	//================================================================
	public interface IRJSubRestriction : IRJRestriction {

		OutlookSubRestrictionType SubType { get; set; }

		IRJRestriction Restriction { get; set; }

	}

}
