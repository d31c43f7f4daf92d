/*
 * Address roles as plain values 0 to 7, with Unknown as zero and so as the default.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	[Guid("28E9B28C-FBF0-4745-B146-2DF4051B05C9"), ComVisible(true)]
	public enum OutlookAddressType {
		Unknown  = 0,
		To       = 1,
		Cc       = 2,
		Bcc      = 3,
		Sender   = 4,
    From     = 5,
    ReplyTo  = 6,
    Distlist = 7,
  }

}
