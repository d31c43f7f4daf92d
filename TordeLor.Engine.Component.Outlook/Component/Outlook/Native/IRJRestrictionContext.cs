/*
 * Carries the shared state for building native restrictions: an IRJAllocator, the folder being
 * restricted, arrays of native pointers, and settable counts of restrictions, properties and named
 * properties. AllocateData, the Get methods and Destroy work on that pointer storage.
 */
namespace TordeLor.Component.Outlook.Native
{
	using Guid = System.Guid;

	using System;
	using System.Runtime.InteropServices;

	[Guid("F5617F69-3986-4FD5-860E-F4CF23E02E9B"), ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	//================================================================
	// Class: IRJRestrictionContext
	//================================================================
	public interface IRJRestrictionContext {

		IRJAllocator Allocator { get; }

		IRJFolderInfo Folder { get; }

		IntPtr[] RestrictionsData { get; }

		IntPtr[] PropertiesData { get; }

		int TotalRestrictions { get; set; }

		int TotalProperties { get; set; }

		int TotalNamedProperties { get; set; }

		void AllocateData();
		
		void Destroy();

		IntPtr GetRestriction();
		
		IntPtr GetProperty();

		IntPtr[] GetRestrictions(int restrictionsCount);

		IntPtr[] GetProperties(int restrictionsCount);

	}

}
