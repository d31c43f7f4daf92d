/*
 * Permission roles as plain values from None (0) to Custom (11); there is no Flags attribute, so a
 * role is one value, not a mask.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	[Guid("A1907EDB-B85D-435E-9690-EEB0B67D5C85"), ComVisible(true)]
	public enum OutlookPermissionsRole {
		None             = 0,
		Owner            = 1,
		PublishingEditor = 2,
		Editor           = 3,
    PublishingAuthor = 4,
    Author           = 5,
    NoneditingAuthor = 6,
    Reviewer         = 7,
    Contributor      = 8,
    FreeBusy         = 9,
    FreeBusyDetailed = 10,
    Custom           = 11,
  }

}
