using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Type of rule button that can appear in toolbar, context menu or under general Outlook buttons
	/// such as <b>New</b> or <b>Tools</b> buttons.
	/// Only rule with type of <b>Action</b> can have action buttons.
	/// </summary>
	[Guid("CADC4B31-0500-49A6-B7C2-0F98F073A0FF")]
	[ComVisible(true)]
	public enum OutlookManualFlags
	{
		/// <summary>
		/// Show on note item inspectors.
		/// </summary>
		ShowOnNoteItem = 2097152,
		/// <summary>
		/// Show on task item inspectors.
		/// </summary>
		ShowOnTaskItem = 1048576,
		/// <summary>
		/// Show on journal item inspectors.
		/// </summary>
		ShowOnJournalItem = 524288,
		/// <summary>
		/// Show on appointment item inspectors.
		/// </summary>
		ShowOnAppointmentItem = 262144,
		/// <summary>
		/// Show on contact item inspectors.
		/// </summary>
		ShowOnContactItem = 131072,
		/// <summary>
		/// Show on message item inspectors.
		/// </summary>
		ShowOnMessageItem = 65536,
		/// <summary>
		/// Close inspector after execution.
		/// </summary>
		CloseInspector = 32768,
		/// <summary>
		/// Modal dialog box.
		/// </summary>
		ModalDialog = 16384,
		/// <summary>
		/// Execute immediatly.
		/// </summary>
		ExecuteImmediatly = 4096,
		/// <summary>
		/// Prepare execution report.
		/// </summary>
		Report = 1024,
		/// <summary>
		/// Mark rule item at execution.
		/// </summary>
		MarkProcessed = 512,
		/// <summary>
		/// Ask parameters by desired flags.
		/// </summary>
		AskParameters = 256,
		/// <summary>
		/// Mask for showing items.
		/// </summary>
		ShowOnElementMask = 255,
		/// <summary>
		/// Show on custom action.
		/// </summary>
		ShowOnCustomAction = 128,
		/// <summary>
		/// Show ono inspector.
		/// </summary>
		ShowOnInspector = 96,
		/// <summary>
		/// Show on opening inspector folders.
		/// </summary>
		ShowOnOpenInspector = 64,
		/// <summary>
		/// Show on new item inspectors.
		/// </summary>
		ShowOnNewInspector = 32,
		/// <summary>
		/// Show on main menu.
		/// </summary>
		ShowOnMainMenu = 16,
		/// <summary>
		/// Show on menu items.
		/// </summary>
		ShowOnItemsMenu = 8,
		/// <summary>
		/// Show on menu folders.
		/// </summary>
		ShowOnFolderMenu = 4,
		/// <summary>
		/// Show on menu storages.
		/// </summary>
		ShowOnStorageMenu = 2,
		/// <summary>
		/// Show on toolbar.
		/// </summary>
		ShowOnToolbar = 1,
		/// <summary>
		/// No user buttons.
		/// </summary>
		None = 0,
		/// <summary>
		/// Mask of all flags.
		/// </summary>
		Mask = -1,
		// Where a rule runs in Outlook, as the Outlook component (TordeLor.Engine.Component.Outlook) names it: on received items in
		// the Inbox, new ones, unread ones (OnReceived is any of them), and the rule comment's flags.
		InboxOnReceived = 2048,
		NewOnReceived = 8192,
		UnreadOnReceived = 4194304,
		OnReceived = InboxOnReceived | NewOnReceived | UnreadOnReceived,
		PR_RULE_COMMENT_HIDDEN = 8388608,
		PR_RULE_COMMENT_DELETED = 16777216,
		PR_RULE_COMMENT_STOP_PROCESSING = 33554432,
		PR_RULE_COMMENT_MOVE_FLAGS = 67108864,
		PR_RULE_COMMENT_SENT_ONLY = 134217728,
		PR_RULE_COMMENT_DRAFTS_ONLY = 268435456,
		PR_RULE_COMMENT_RECIPIENT_ONLY = 536870912,
		PR_RULE_COMMENT_ATTACHMENT_ONLY = 1073741824,
		PR_RULE_COMMENT_TASKS_ONLY = int.MinValue,
		// The add-in's (TordeLor.Component.Outlook.Controls.WinForms) names for the bits of how a run is asked for and how its rule form shows:
		// Back restarts the run with the new selection (WaitSelection), the form takes the input or
		// shows the output (Customization*), the options, or an error. No other name has them.
		WaitSelection = MarkProcessed,
		CustomizationInput = Report,
		CustomizationOutput = ExecuteImmediatly,
		OptionsInput = CloseInspector,
		Error = PR_RULE_COMMENT_STOP_PROCESSING,
	}
}
