/*
 * Bit flags for where an action appears and how it runs: placement bits up to 0x100, run options
 * from 0x200 to 0x8000, item kinds in bits 16 to 21, folder kinds in bits 24 to 29, plus
 * SingleRule, HideFromUI and Reserved4. The mask members at the end combine these groups for
 * testing.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	[Guid("CADC4B31-0500-49A6-B7C2-0F98F073A0FF"), ComVisible(true)]
	[Flags]
	public enum OutlookManualFlags {
		None             = 0x00000000,

		ShowOnToolbar    = 0x00000001,
    ShowOnStorageMenu= 0x00000002,
    ShowOnFolderMenu = 0x00000004,
    ShowOnItemsMenu  = 0x00000008,
    ShowOnMainMenu   = 0x00000010,
    ShowOnNewInspector=0x00000020,
    ShowOnOpenInspector=0x00000040,
    ShowOnCustomAction=0x00000080,
    ShowOnQuickLaunch= 0x00000100,
    
    AskParameters     = 0x00000200,
    LaunchManager     = 0x00000400,
    Report            = 0x00000800,
    ExecuteImmediatly = 0x00001000,
    AlwaysAskParameters=0x00002000,
    ModalDialog       = 0x00004000,
    CloseInspector    = 0x00008000,

    ShowOnMessageItem    = 0x00010000,
		ShowOnContactItem    = 0x00020000,
    ShowOnAppointmentItem= 0x00040000,
    ShowOnJournalItem    = 0x00080000,
    ShowOnTaskItem       = 0x00100000,
    ShowOnNoteItem       = 0x00200000,

    ShowOnMessageFolder    = 0x01000000,
    ShowOnContactFolder    = 0x02000000,
    ShowOnAppointmentFolder= 0x04000000,
    ShowOnJournalFolder    = 0x08000000,
    ShowOnTaskFolder       = 0x10000000,
    ShowOnNoteFolder       = 0x20000000,

    /// <summary>
    /// These sit in bits 22, 23 and 30, between and above the item and folder groups, so none of
    /// the group masks below covers them.
    /// </summary>
    SingleRule             = 0x00400000,
    HideFromUI             = 0x00800000,
    Reserved4              = 0x40000000,
      
    /// <summary>
    /// Equals 0x1F7: every placement bit from 0x1 to 0x100 except ShowOnItemsMenu (0x8).
    /// </summary>
    ShowOnElementMask    = ShowOnToolbar | ShowOnMainMenu | ShowOnFolderMenu | ShowOnNewInspector | ShowOnOpenInspector | ShowOnCustomAction | ShowOnStorageMenu | ShowOnQuickLaunch,
    IgnoreFavoritesMask  = ShowOnCustomAction,
    /// <summary>
    /// AskParameters | ShowOnCustomAction gives 0x280; ShowOnInspectorMask below gives 0x60.
    /// </summary>
    AskCustomActionMask  = AskParameters | ShowOnCustomAction,
    ShowOnInspectorMask  = ShowOnNewInspector | ShowOnOpenInspector,
    /// <summary>
    /// The six item bits give 0x003F0000, and the folder mask below likewise gives 0x3F000000.
    /// </summary>
    ShowOnItemsMask      = ShowOnMessageItem | ShowOnContactItem | ShowOnAppointmentItem | ShowOnJournalItem | ShowOnTaskItem | ShowOnNoteItem,
    ShowOnFolderMask     = ShowOnMessageFolder | ShowOnContactFolder | ShowOnAppointmentFolder | ShowOnJournalFolder | ShowOnTaskFolder | ShowOnNoteFolder,
    /// <summary>
    /// 0x7FFFFFFF sets bits 0 to 30 and leaves the sign bit clear, which covers every member above.
    /// </summary>
    ShowOnAllMask        = unchecked((int)0x7FFFFFFF),
	}

}
