/*
 * Message actions as plain values 0 to 8 with None as zero; there is no Flags attribute, so a
 * value names one action.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
  [Guid("2D365727-32BF-4D53-BC38-6797D70B2C76"), ComVisible(true)]
  public enum OutlookMessageAction {
    None                = 0,
		IncomingMessage     = 1,
    OutgoingMessage     = 2,
    UnknownMessage      = 3,
    ReloadGroups        = 4,
    RunCustomAction     = 5,
    Scheduler           = 6,
    ReloadFolders       = 7,
    ReloadStorage       = 8,
  }

}
