/*
 * Holds the state of one run of an Outlook rule group: the logon and group lists given to the
 * constructor, run options kept as booleans in a DataCollection, and the chosen group with its
 * rule, folders, emails, externals, native message and message ids. SetGroup picks a group, either
 * directly or by Guid lookup, and copies a lone rule's targets and options into the context.
 * OverrideFolders and AddMessage then replace or extend those targets. Restart re-arms the current
 * group's rules, and Destroy releases most references.
 */
using System;
using System.Collections.Generic;

using TordeLor.Component.Outlook.Native;
using TordeLor.Common;

namespace TordeLor.Engine.Component.Outlook
{
	public class OutlookExecutionContext : IOutlookExecutionContext
	{
		/// <summary>
		/// Supplies the FolderLoader that OverrideFolders uses; Destroy sets it to null, so
		/// OverrideFolders must run before Destroy.
		/// </summary>
		private IOutlookLogon logon;

		private IOutlookGroupList groups;

		/// <summary>
		/// SetGroup(Guid) searches this list before groups, so a group found here wins when both
		/// lists hold the id.
		/// </summary>
		private IOutlookGroupList utilities;

		private DataCollection properties;

		private IntPtr parentWindow;

		private OutlookManualFlags manualFlags;

		private bool isBack;

		private bool isChanged;

		private object nativeMessage;

		private IOutlookGroup group;

		private IOutlookRule rule;

		/// <summary>
		/// Created on first AddMessage; a null entry stands for an empty or null id.
		/// </summary>
		private List<byte[]> messages;

		private IOutlookCheckItem[] folders;

		private IOutlookCheckEmail[] emails;

		private SchemaExternals externals;

		public OutlookExecutionContext(IOutlookLogon logon, IOutlookGroupList groups, IOutlookGroupList utilitites)
		{
			this.logon = logon;
			this.groups = groups;
			this.utilities = utilitites;
			this.properties = new DataCollection();
		}

		public DataCollection Properties
		{
			get { return properties; }
		}

		public IntPtr ParentWindow
		{
			get { return parentWindow; }
			set { parentWindow = value; }
		}

		public OutlookManualFlags ManualFlags
		{
			get { return manualFlags; }
			set { manualFlags = value; }
		}

		public bool IsBack
		{
			get { return isBack; }
			set { isBack = value; }
		}

		public bool IsChanged
		{
			get { return isChanged; }
			set { isChanged = value; }
		}

		// The keys of the run options in Properties (the rule form hands them to the option pages).
		public const string OptionsIgnoreErrorsProperty = "IgnoreErrors";
		public const string OptionsExpandGroupsProperty = "ExpandGroups";
		public const string OptionsIsAllowSecureChangeProperty = "IsAllowSecureChange";
		public const string OptionsIsDebugEnabledProperty = "IsDebugEnabled";

		/// <summary>
		/// Stored under the same key as OptionsIgnoreErrorsProperty, so code reading Properties
		/// with that constant sees this value; false is passed as the default when the key is
		/// absent.
		/// </summary>
		public bool IgnoreErrors
		{
			get { return this.Properties.Get<bool>("IgnoreErrors", false); }
			set { this.Properties.Set("IgnoreErrors", value); }
		}

		public bool ExpandGroups
		{
			get { return this.Properties.Get<bool>("ExpandGroups", false); }
			set { this.Properties.Set("ExpandGroups", value); }
		}

		public bool IsAllowSecureChange
		{
			get { return this.Properties.Get<bool>("IsAllowSecureChange", false); }
			set { this.Properties.Set("IsAllowSecureChange", value); }
		}

		public bool IsDebugEnabled
		{
			get { return this.Properties.Get<bool>("IsDebugEnabled", false); }
			set { this.Properties.Set("IsDebugEnabled", value); }
		}


		public object NativeMessage
		{
			get { return nativeMessage; }
		}
		private void SetNativeMessageSilently(object value) { nativeMessage = value; }

		public IOutlookGroup Group
		{
			get { return group; }
		}
		private void SetGroupSilently(IOutlookGroup value) { this.group = value; }

		public IOutlookRule Rule
		{
			get { return rule; }
		}
		private void SetRuleSilently(IOutlookRule value) { this.rule = value; }

		public List<byte[]> Messages
		{
			get { return messages; }
		}
		private void SetMessagesSilently(List<byte[]> value) { this.messages = value; }

		public IOutlookCheckItem[] Folders
		{
			get { return folders; }
		}
		private void SetFoldersSilently(IOutlookCheckItem[] value) { folders = value; }

		public IOutlookCheckEmail[] Emails
		{
			get { return emails; }
		}
		private void SetEmailsSilently(IOutlookCheckEmail[] value) { emails = value; }

		public SchemaExternals Externals
		{
			get { return externals; }
		}
		private void SetExternalsSilently(SchemaExternals value) { externals = value; }

		/// <summary>
		/// Returns 0 while Emails is null, e.g. after SetGroup with a group of two rules; the two
		/// counts below work the same way.
		/// </summary>
		public int EmailsCount
		{
			get
			{
				if (Emails == null) return 0;
				return Emails.Length;
			}
		}

		public int MessagesCount
		{
			get
			{
				if (Messages == null) return 0;
				return Messages.Count;
			}
		}

		public int FoldersCount
		{
			get
			{
				if (Folders == null) return 0;
				return Folders.Length;
			}
		}

		/// <summary>
		/// Converts the hex id to an entry id. If the loader builds folder info for it, Folders
		/// becomes a one-element array holding a fully checked item; otherwise the current Folders
		/// stay.
		/// </summary>
		public void OverrideFolders(string id)
		{
			byte[] eid = OutlookUtils.ConvertHexStringToBytes(id);
			IOutlookFolderInfo folder = this.logon.FolderLoader.CreateFolderInfo(eid);
			if (folder != null)
			{
				IOutlookCheckItem f = this.logon.FolderLoader.CreateCheckItemFromFolder(folder);
				f.CheckState = OutlookCheckState.CompleteCheck;
				folders = new IOutlookCheckItem[1];
				folders[0] = f;
			}
		}

		/// <summary>
		/// For example, "" appends null and "0A1B" appends the bytes converted from that hex
		/// string, so MessagesCount always grows by one.
		/// </summary>
		public void AddMessage(string id)
		{
			if (Messages == null) SetMessagesSilently(new List<byte[]>());

			// add
			if (String.IsNullOrEmpty(id))
			{
				Messages.Add(null);
			}
			else
			{
				byte[] bid = OutlookUtils.ConvertHexStringToBytes(id);
				Messages.Add(bid);
			}
		}

		public void SetNativeMessage(object nativeMessage)
		{
			this.nativeMessage = nativeMessage;
		}

		/// <summary>
		/// Stores the result of externals.Clone() rather than the argument itself; a null argument
		/// throws.
		/// </summary>
		public void SetExternals(SchemaExternals externals)
		{
			this.externals = externals.Clone();
		}

		public void SetFolders(IOutlookCheckItem[] folders)
		{
			this.folders = folders;
		}

		public void SetEmails(IOutlookCheckEmail[] emails)
		{
			this.emails = emails;
		}

		/// <summary>
		/// Works on group.Clone(). With exactly one rule, that rule's folders, emails, externals
		/// and three options are copied in. With zero or several rules, the targets become null but
		/// option values keep whatever they held before.
		/// </summary>
		public void SetGroup(IOutlookGroup group)
		{
			this.group = group.Clone();

			// single rule
			if (this.Group.Rules.Count == 1)
			{
				this.rule = this.Group.Rules[0];
				this.folders = this.Rule.Folders;
				this.emails = this.Rule.Emails;
				this.externals = this.Rule.Externals;
				this.ExpandGroups = this.Rule.IsExpandGroups;
				this.IgnoreErrors = this.Rule.IsIgnoreErrors;
				this.IsAllowSecureChange = this.Rule.IsAllowSecureChange;
			}

			// no rules or many rules
			else
			{
				this.rule = null;
				this.folders = null;
				this.emails = null;
				this.externals = null;
			}
		}

		/// <summary>
		/// If neither list holds the id, or both lists are null, the context is left unchanged.
		/// </summary>
		public void SetGroup(Guid id)
		{
			// search in utilities
			if (this.utilities != null)
			{
				IOutlookGroup g = this.utilities.GetGroup(id);
				if (g != null)
				{
					this.SetGroup(g);
					return;
				}
			}

			// search in groups
			if (this.groups != null)
			{
				IOutlookGroup g = this.groups.GetGroup(id);
				if (g != null)
				{
					this.SetGroup(g);
				}
			}
		}

		/// <summary>
		/// Re-enables every rule of the current group and clears its begin and end flags so the
		/// group can run again; does nothing when no group is set.
		/// </summary>
		public void Restart()
		{
			if (this.Group != null && this.Group.Rules != null)
			{
				foreach (IOutlookRule r in this.Group.Rules)
				{
					r.IsEnabled = true;
					r.IsBeginExecuted = false;
					r.IsEndExecuted = false;
				}
			}
		}

		/// <summary>
		/// Clears the logon, lists, group, rule, folders and native message, but not emails,
		/// messages, externals or Properties. It then forces a collection and waits for pending
		/// finalizers.
		/// </summary>
		public void Destroy()
		{
			this.logon = null;
			this.groups = null;
			this.utilities = null;
			this.SetGroupSilently(null);
			this.SetRuleSilently(null);
			this.SetFoldersSilently(null);
			this.SetNativeMessageSilently(null);

			GC.Collect();
			GC.WaitForPendingFinalizers();
		}
	}
}
