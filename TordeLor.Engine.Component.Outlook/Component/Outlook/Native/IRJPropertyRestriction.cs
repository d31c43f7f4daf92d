/*
 * Declares a restriction that compares a property, addressed by Tag or by Name, against an
 * IRJProperty using a relop. It extends IRJRestriction, so it is cloned, built and destroyed
 * through that interface.
 */
namespace TordeLor.Component.Outlook.Native
{
	using Guid = System.Guid;

	using System;
	using System.Runtime.InteropServices;

	[Guid("F1DA468E-5DF6-4312-B45A-EFE3A92808D2"), ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	//================================================================
	// Class: IRJPropertyRestriction
	//================================================================
	public interface IRJPropertyRestriction : IRJRestriction {

		OutlookRestrictionRelop Relop { get; set; }

		uint Tag { get; set; }

		string Name { get; set; }

		IRJProperty Property { get; set; }

		/// <summary>
		/// Sets the relop, the tag and the property in one call; it takes no name, so Name keeps
		/// its own setter.
		/// </summary>
		void Initialize(OutlookRestrictionRelop restrictionRelop, uint restrictionTag, IRJProperty restrictionProperty);

	}
}
