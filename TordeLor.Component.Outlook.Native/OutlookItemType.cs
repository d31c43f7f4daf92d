using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	/// <summary>
	/// Enumerator that specifies general types of Outlook items.
	/// </summary>
	[Guid("A676A576-98B5-4748-91CE-DAC25204AF05")]
	public enum OutlookItemType
	{
		/// <summary>
		/// General Outlook message items.
		/// </summary>
		Message = 2,
		/// <summary>
		/// General Outlook items.
		/// </summary>
		Item = 1,
		/// <summary>
		/// Outlook folder.
		/// </summary>
		Folder = 8192,
		/// <summary>
		/// Storage in Outlook.
		/// </summary>
		Storage = 4096,
		/// <summary>
		/// Notes folder items.
		/// </summary>
		Note = 128,
		/// <summary>
		/// Public folder posts.
		/// </summary>
		Post = 64,
		/// <summary>
		/// Journal entries.
		/// </summary>
		JournalEntry = 32,
		/// <summary>
		/// Task folder items.
		/// </summary>
		Task = 16,
		/// <summary>
		/// Contacts folder items.
		/// </summary>
		Contact = 8,
		/// <summary>
		/// Appointments folder items.
		/// </summary>
		Appointment = 4,
		/// <summary>
		/// Item is not stored in Outlook folder.
		/// </summary>
		None = 0,
		/// <summary>
		/// Outlook item type is undefined.
		/// </summary>
		Unknown = 32768,
		/// <summary>
		/// Distribution list item.
		/// </summary>
		Address = 256,
		// Kinds the Outlook component (TordeLor.Engine.Component.Outlook) uses: a distribution list, a group of rules, an attached
		// message, the kinds of a rule's input that pick where it runs in Outlook, and Custom for
		// "not read yet".
		ContactsGroup = 512,
		Group = 1024,
		MailAttachment = 2048,
		Inbox = 65536,
		Outbox = 131072,
		Unread = 262144,
		New = 524288,
		Sent = 1048576,
		Drafts = 2097152,
		Tasks = 4194304,
		Recipient = 8388608,
		Attachment = 16777216,
		Distribution = 33554432,
		Custom = 1073741824,
	}
}
