/*
 * Declares a restriction on a property's size: a relop compares the property at Tag against Size,
 * both UInt32 and both settable, and it extends IRJRestriction.
 */
namespace TordeLor.Component.Outlook.Native
{
	using Guid = System.Guid;

	using System;
	using System.Runtime.InteropServices;

	[Guid("3358B18B-A21A-41C4-8AF7-0FA9ADA8832C"), ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	//================================================================
	// Class: IRJSizeRestriction
	//================================================================
	public interface IRJSizeRestriction : IRJRestriction {

		OutlookRestrictionRelop Relop { get; set; }

		UInt32 Tag { get; set; }

		UInt32 Size { get; set; }

	}

}
