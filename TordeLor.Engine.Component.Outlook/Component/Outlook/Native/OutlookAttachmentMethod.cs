/*
 * Attachment methods as plain values 0 to 7; None is zero, so default(OutlookAttachmentMethod) is
 * None.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	[Guid("08D8146E-B8F4-4C27-8ACF-A5B9037A0BC1"), ComVisible(true)]
	public enum OutlookAttachmentMethod {
		None                = 0,
		ByValue             = 1,
		ByReference         = 2,
		ByReferenceResolve  = 3,
		ByReferenceOnly     = 4,
		EmbededMessage      = 5,
		OLEObject           = 6,
		ByWebReference      = 7,
	}

}
