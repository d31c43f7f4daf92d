/*
 * Body formats as plain values; None (0) and Unknown (0xFFFF) are different members, Unknown set
 * far outside the 1 to 5 range.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	[Guid("CB987140-A699-4D3C-BB7C-6AFF5ADB6F02"), ComVisible(true)]
  public enum OutlookBodyType {
		None        = 0,
		Html        = 1,
		Text        = 2,
    Rtf         = 3,
    ClearSigned = 4,
    RtfBinary   = 5,

    Unknown     = 0xFFFF,
  }

}
