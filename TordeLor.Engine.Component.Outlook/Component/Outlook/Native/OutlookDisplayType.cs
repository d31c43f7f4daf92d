/*
 * Display types in three numeric groups: entry kinds 0 to 6, scope values in steps of 0x10000, and
 * folder bits from 0x01000000.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	[Guid("0B491905-6137-4C3D-AE8E-0025EB47412F"), ComVisible(true)]
	public enum OutlookDisplayType {
		Mailuser		   = 0,
		Distlist		   = 1,
		Forum			     = 2,
		Agent			     = 3,
		Organization	 = 4,
		PrivateDistlist	= 5,
		RemoteMailuser	= 6,
		
		Modifiable       = 0x00010000,
		Global           = 0x00020000,
		/// <summary>
		/// Local (0x30000) has the same bits as Modifiable | Global, so a single bit test cannot
		/// tell them apart.
		/// </summary>
		Local            = 0x00030000,
		Wan              = 0x00040000,
		NotSpecific      = 0x00050000,
		
		Folder           = 0x01000000,
		FolderLink       = 0x02000000,
		FolderSpecial    = 0x04000000,
	}

}
