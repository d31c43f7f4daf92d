/*
 * Importance levels 0 to 2; Low is zero, so default(OutlookImportance) is Low.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	[Guid("51A69931-A968-4694-9627-7A5206EF3FB6"), ComVisible(true)]
	public enum OutlookImportance
	{
		Low    = 0,
		Normal = 1,
    High   = 2,
	}

}
