/*
 * Holds one mail category: its name, colour, shortcut and GUID, plus internal usage counters and
 * per-module last-used times. A new instance gets a fresh GUID, and every last-used time starts at
 * the same fixed OLE Automation date. Clone copies every field, the GUID included, so a clone
 * keeps the original's identity. Serialize writes the category as one XML-like element per line,
 * with dates formatted by OutlookCategoryList.DateTimeFormat, so several categories can be
 * appended in turn to a shared builder.
 */
using System;
using System.Text;


namespace TordeLor.Component.Outlook.Native
{
	public class OutlookCategory : IOutlookCategory
	{
		public virtual string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}
		public virtual int Color
		{
			get
			{
				return this.color;
			}
			set
			{
				this.color = value;
			}
		}
		public virtual int KeyboardShortcut
		{
			get
			{
				return this.keyboardShortcut;
			}
			set
			{
				this.keyboardShortcut = value;
			}
		}
		
		public virtual Guid Guid
		{
			get
			{
				return this.guid;
			}
			set
			{
				this.guid = value;
			}
		}
		/// <summary>
		/// A new GUID is generated for every category, and all seven last-used times start at one
		/// fixed value.
		/// </summary>
		public OutlookCategory()
		{
			Guid nguid = Guid.NewGuid();
			this.Guid = nguid;
			DateTime tmp = DateTime.FromOADate(-109205.0);
			this.lastTimeUsedNotes = tmp;
			DateTime.SpecifyKind(this.lastTimeUsedNotes, DateTimeKind.Utc);
			tmp = DateTime.FromOADate(-109205.0);
			this.lastTimeUsedJournal = tmp;
			DateTime.SpecifyKind(this.lastTimeUsedJournal, DateTimeKind.Utc);
			tmp = DateTime.FromOADate(-109205.0);
			this.lastTimeUsedContacts = tmp;
			DateTime.SpecifyKind(this.lastTimeUsedContacts, DateTimeKind.Utc);
			tmp = DateTime.FromOADate(-109205.0);
			this.lastTimeUsedTasks = tmp;
			DateTime.SpecifyKind(this.lastTimeUsedTasks, DateTimeKind.Utc);
			tmp = DateTime.FromOADate(-109205.0);
			this.lastTimeUsedCalendar = tmp;
			DateTime.SpecifyKind(this.lastTimeUsedCalendar, DateTimeKind.Utc);
			tmp = DateTime.FromOADate(-109205.0);
			this.lastTimeUsedMail = tmp;
			DateTime.SpecifyKind(this.lastTimeUsedMail, DateTimeKind.Utc);
			tmp = DateTime.FromOADate(-109205.0);
			this.lastTimeUsed = tmp;
			DateTime.SpecifyKind(this.lastTimeUsed, DateTimeKind.Utc);
		}
		public virtual IOutlookCategory Clone()
		{
			// Building through the constructor makes a throwaway GUID, which the copy of this.Guid
			// then replaces.
			OutlookCategory clone = new OutlookCategory();
			clone.Name = this.Name;
			clone.Color = this.Color;
			clone.KeyboardShortcut = this.KeyboardShortcut;

			clone.Guid = this.Guid;
			clone.usageCount = this.usageCount;
			clone.lastSessionUsed = this.lastSessionUsed;
			DateTime tmp = this.lastTimeUsedNotes;
			clone.lastTimeUsedNotes = tmp;
			tmp = this.lastTimeUsedJournal;
			clone.lastTimeUsedJournal = tmp;
			tmp = this.lastTimeUsedContacts;
			clone.lastTimeUsedContacts = tmp;
			tmp = this.lastTimeUsedTasks;
			clone.lastTimeUsedTasks = tmp;
			tmp = this.lastTimeUsedCalendar;
			clone.lastTimeUsedCalendar = tmp;
			tmp = this.lastTimeUsedMail;
			clone.lastTimeUsedMail = tmp;
			tmp = this.lastTimeUsed;
			clone.lastTimeUsed = tmp;
			return clone;
		}
		/// <summary>
		/// Appends one self-closing category element followed by a line break; the name is escaped
		/// for XML. The GUID is written in the "B" form: 32 hex digits in hyphenated groups inside
		/// braces.
		/// </summary>
		internal void Serialize(StringBuilder builder)
		{
			builder.AppendFormat("<category name=\"{0}\"", System.Security.SecurityElement.Escape(this.Name));
			builder.AppendFormat(" color=\"{0}\"", this.Color);
			builder.AppendFormat(" keyboardShortcut=\"{0}\"", this.KeyboardShortcut);
			builder.AppendFormat(" usageCount=\"{0}\"", this.usageCount);
			builder.AppendFormat(" lastTimeUsedNotes=\"{0}\"", this.lastTimeUsedNotes.ToString(OutlookCategoryList.DateTimeFormat));
			builder.AppendFormat(" lastTimeUsedJournal=\"{0}\"", this.lastTimeUsedJournal.ToString(OutlookCategoryList.DateTimeFormat));
			builder.AppendFormat(" lastTimeUsedContacts=\"{0}\"", this.lastTimeUsedContacts.ToString(OutlookCategoryList.DateTimeFormat));
			builder.AppendFormat(" lastTimeUsedTasks=\"{0}\"", this.lastTimeUsedTasks.ToString(OutlookCategoryList.DateTimeFormat));
			builder.AppendFormat(" lastTimeUsedCalendar=\"{0}\"", this.lastTimeUsedCalendar.ToString(OutlookCategoryList.DateTimeFormat));
			builder.AppendFormat(" lastTimeUsedMail=\"{0}\"", this.lastTimeUsedMail.ToString(OutlookCategoryList.DateTimeFormat));
			builder.AppendFormat(" lastTimeUsed=\"{0}\"", this.lastTimeUsed.ToString(OutlookCategoryList.DateTimeFormat));
			builder.AppendFormat(" lastSessionUsed=\"{0}\"", this.lastSessionUsed);
			builder.AppendFormat(" guid=\"{0}\"/>", this.Guid.ToString("B"));
			builder.AppendLine();
		}
		/// <summary>
		/// Internal, so only code in the same assembly can set the usage data that Serialize writes
		/// and Clone carries over.
		/// </summary>
		internal int usageCount
		{
			get
			{
				return usageCountValue;
			}
			set
			{
				usageCountValue = value;
			}
		}
		internal int lastSessionUsed
		{
			get
			{
				return lastSessionUsedValue;
			}
			set
			{
				lastSessionUsedValue = value;
			}
		}
		internal DateTime lastTimeUsedNotes
		{
			get
			{
				return lastTimeUsedNotesValue;
			}
			set
			{
				lastTimeUsedNotesValue = value;
			}
		}
		internal DateTime lastTimeUsedJournal
		{
			get
			{
				return lastTimeUsedJournalValue;
			}
			set
			{
				lastTimeUsedJournalValue = value;
			}
		}
		internal DateTime lastTimeUsedContacts
		{
			get
			{
				return lastTimeUsedContactsValue;
			}
			set
			{
				lastTimeUsedContactsValue = value;
			}
		}
		internal DateTime lastTimeUsedTasks
		{
			get
			{
				return lastTimeUsedTasksValue;
			}
			set
			{
				lastTimeUsedTasksValue = value;
			}
		}
		internal DateTime lastTimeUsedCalendar
		{
			get
			{
				return lastTimeUsedCalendarValue;
			}
			set
			{
				lastTimeUsedCalendarValue = value;
			}
		}
		internal DateTime lastTimeUsedMail
		{
			get
			{
				return lastTimeUsedMailValue;
			}
			set
			{
				lastTimeUsedMailValue = value;
			}
		}
		internal DateTime lastTimeUsed
		{
			get
			{
				return lastTimeUsedValue;
			}
			set
			{
				lastTimeUsedValue = value;
			}
		}

		private string name;
		private int color;
		private int keyboardShortcut;
		private System.Guid guid;
		private int usageCountValue;
		private int lastSessionUsedValue;
		private System.DateTime lastTimeUsedNotesValue;
		private System.DateTime lastTimeUsedJournalValue;
		private System.DateTime lastTimeUsedContactsValue;
		private System.DateTime lastTimeUsedTasksValue;
		private System.DateTime lastTimeUsedCalendarValue;
		private System.DateTime lastTimeUsedMailValue;
		private System.DateTime lastTimeUsedValue;
	}
}
