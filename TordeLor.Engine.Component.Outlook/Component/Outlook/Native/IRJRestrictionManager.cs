/*
 * Builds and applies restrictions for a session. Factory methods create the compound kinds (And,
 * Or, Not, sub) and the leaf kinds (compare-property, bitmask, exist, property, content), each
 * returned as IRJRestriction. AddRestriction takes one, Restrictions lists them as an array, and
 * RootRestriction exposes a native pointer. RestrictTable, SetSearchCriteria, FindRow and
 * FindFolderRow apply restrictions to MAPI tables and folders passed in as IUnknown.
 */
namespace TordeLor.Component.Outlook.Native
{
	using Guid = System.Guid;

	using System;
	using System.Runtime.InteropServices;

	using IUnknown = System.Object;

	[Guid("46B828B9-E55D-46C5-887F-E7DE799ED55E"), ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	//================================================================
	// Class: IRJRestrictionManager
	//================================================================
	public interface IRJRestrictionManager {

		IRJSessionManager SessionManager { get; set; }

		IRJRestriction[] Restrictions { get; }

		IntPtr RootRestriction { get; }

		void AddRestriction(IRJRestriction restrictionItem);
		
		/// <summary>
		/// IUnknown is an alias of System.Object here; MarshalAs sends it as a bare IUnknown
		/// pointer, where an object parameter would otherwise cross as a VARIANT.
		/// </summary>
		void RestrictTable(IRJFolderInfo nameFolder, [MarshalAs(UnmanagedType.IUnknown)] IUnknown restrictTable);

		void SetSearchCriteria([MarshalAs(UnmanagedType.IUnknown)] IUnknown mapiFolder, byte[] parentEntry, uint searchFlags);

		int FindRow([MarshalAs(UnmanagedType.IUnknown)] IUnknown mapiTable);

		int FindFolderRow(IRJFolderInfo nameFolder);
		
		IRJRestriction CreateAndRestriction();

		IRJRestriction CreateOrRestriction();

		IRJRestriction CreateNotRestriction();

		/// <summary>
		/// Two overloads share this name: this one takes no arguments, the other takes a mask type,
		/// a tag and a mask.
		/// </summary>
		IRJRestriction CreateBitmaskRestriction();

		IRJRestriction CreateSubRestriction(OutlookSubRestrictionType restrictionSubtype, IRJRestriction subRestriction);

		/// <summary>
		/// Four overloads cover every mix of naming the two compared properties by uint tag or by
		/// string name.
		/// </summary>
		IRJRestriction CreateComparePropertyRestriction(OutlookRestrictionRelop restrictionRelop, uint restrictionTag1, uint restrictionTag2);

		IRJRestriction CreateComparePropertyRestriction(OutlookRestrictionRelop restrictionRelop, string restrictionName1, string restrictionName2);

		IRJRestriction CreateComparePropertyRestriction(OutlookRestrictionRelop restrictionRelop, uint restrictionTag1, string restrictionName2);

		IRJRestriction CreateComparePropertyRestriction(OutlookRestrictionRelop restrictionRelop, string restrictionName1, uint restrictionTag2);

		IRJRestriction CreateBitmaskRestriction(OutlookRestrictionBitMaskType restrctionMaskType, uint restrictionTag, uint restrictionMask);
		
		/// <summary>
		/// Exist restrictions take either a uint tag or a string name.
		/// </summary>
		IRJRestriction CreateExistRestriction(uint restrictionTag);

		IRJRestriction CreateExistRestriction(string restrictionName);

		/// <summary>
		/// The property overloads pair a tag or a name with a value given as a plain object, which
		/// crosses COM as a VARIANT, or as a ready IRJProperty.
		/// </summary>
		IRJRestriction CreatePropertyRestriction(OutlookRestrictionRelop restrictionRelop, uint restrictionTag, object restrictionProp);

		IRJRestriction CreatePropertyRestriction(OutlookRestrictionRelop restrictionRelop, uint restrictionTag, IRJProperty restrictionProp);

		IRJRestriction CreatePropertyRestriction(OutlookRestrictionRelop restrictionRelop, string restrictionName, object restrictionProp);

		IRJRestriction CreatePropertyRestriction(OutlookRestrictionRelop restrictionRelop, string restrictionName, IRJProperty restrictionProp);
		
		/// <summary>
		/// Content restrictions take only a uint tag, never a name, unlike the property and exist
		/// factories.
		/// </summary>
		IRJRestriction CreateContentRestriction(OutlookRestrictionFuzzy restrictionFuzzy, uint restrictionTag, object restrictionProp);

		IRJRestriction CreateContentRestriction(OutlookRestrictionFuzzy restrictionFuzzy, uint restrictionTag, IRJProperty restrictionProp);
		
		IRJRestrictionManager Clone();
		
		void Destroy();

	}

}
