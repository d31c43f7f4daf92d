/*
 * Icon ids grouped by the high byte: 0x1xx notes, 0x2xx contacts, 0x3xx sticky notes, 0x4xx
 * appointments, 0x5xx tasks, 0x6xx activity, with None and Post below 0x100.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
  [Guid("8F3D65A3-C813-4B57-99E0-8F1B7B5D4E2D"), ComVisible(true)]
  public enum OutlookItemIcon {
		/// <summary>
		/// With no Flags attribute these are whole ids; shifting right by 8 gives the group, for
		/// example 0x405 &gt;&gt; 8 = 4.
		/// </summary>
		None                   = 0,
    Post                   = 1,

    NoteRead               = 0x100,
    Note                   = 0x101,
    NoteSubmitted          = 0x102,
    NoteUnsent             = 0x103,
    NoteSecure             = 0x110,
    NoteSecureSign         = 0x111,
    NoteSecureRead         = 0x117,
    NoteSecureSignRead     = 0x118,

		Contact                = 0x200,
		DistList               = 0x202,
		
		StickyNoteBlue         = 0x300,
		StickyNoteGreen        = 0x301,
		StickyNotePink         = 0x302,
		StickyNoteYellow       = 0x303,
		StickyNoteWhite        = 0x304,
		
		Appointment            = 0x400,
    ScheduleMeetingRespPos = 0x405,
    ScheduleMeetingRespNeg = 0x406,
    ScheduleMeetingRespTent= 0x407,

    Task                   = 0x500,
    TaskRequest            = 0x504,
    TaskRequestAccept      = 0x505,
    TaskRequestDecline     = 0x506,

    Activity               = 0x600,
  }

}
