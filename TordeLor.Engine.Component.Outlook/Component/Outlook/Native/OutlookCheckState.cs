/*
 * Check states as plain values 0 to 5; Unchecked is zero and so the default.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	[Guid("7553065E-DEDD-46EE-A523-CA11FFA2DD06"), ComVisible(true)]
	public enum OutlookCheckState {
		Unchecked      = 0,
		CompleteCheck  = 1,
		SimpleCheck    = 2,
		ChildrenCheck  = 3,
		OnlyChildren   = 4,
		Disabled       = 5,
	}

}
