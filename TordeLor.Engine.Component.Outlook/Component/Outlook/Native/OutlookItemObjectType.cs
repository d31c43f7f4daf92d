/*
 * Names a contact's email slots 1 to 3, each value equal to the digit in its name, with None as
 * zero.
 */
namespace TordeLor.Component.Outlook.Native
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("CF09682B-85F3-4A32-A244-7D4B308BA765"), ComVisible(true)]
	//================================================================
	// Class: OutlookItemObjectType
	//================================================================
	public enum OutlookItemObjectType {
		None          = 0x00000000,
		ContactEmail1 = 0x00000001,
		ContactEmail2 = 0x00000002,
		ContactEmail3 = 0x00000003,
	}
}
