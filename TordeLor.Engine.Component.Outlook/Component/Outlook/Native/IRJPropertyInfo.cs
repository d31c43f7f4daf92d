/*
 * Describes one property to native COM callers: a numeric Tag and Kind, a Guid and a Name, a
 * display Title and Description, and its OutlookPropertyType, all as read-only values.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native 
{
	[Guid("F34A440C-D150-422A-B3F7-4AF5F26DE742"), ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	//================================================================
	// Class: IRJPropertyInfo
	//================================================================
	public interface IRJPropertyInfo {

		uint Tag { get; }

		uint Kind { get; }

		Guid Guid { get; }

		string Name { get; }

		string Title { get; }

		string Description { get; }

		OutlookPropertyType Type { get; }

	}

}
