/*
 * The Outlook component's executor. The executor program hands it the rules (schema files with
 * their externals) and the properties of the run: the profile to log on to (ProfileName), the
 * Outlook objects to run over (Object: folder selections, or address selections for a rule whose
 * input is an address), entry ids of single items in that folder (ObjectId) and IgnoreErrors.
 * It makes a group of the rules and runs it as the add-in does (ExecuteFolderGroup and
 * ExecuteAddressGroup): utilities before and after, and each rule whose schema takes an input
 * once per store, folder, item or address it selects, the object given as the external Input.
 * Each run is written as "schema: object: outcome". The logon and other objects of a thread are
 * kept as that thread's properties, so engine objects reach the logon of the run they are in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook.Properties;

namespace TordeLor.Engine.Component.Outlook
{
	public class OutlookExecutor : ComponentExecutor
	{
		/// <summary>
		/// Properties of a run, as the component's controls write them.
		/// </summary>
		public const string PropertyProfileName = "ProfileName";
		public const string PropertyIgnoreErrors = "IgnoreErrors";

		#region Thread properties

		static readonly object syncRoot = new object();
		static readonly Dictionary<int, Dictionary<object, object>> threadsProperties = new Dictionary<int, Dictionary<object, object>>();
		static bool isOutlookMode;

		/// <summary>
		/// The object kept under the key for the current thread, or the default when there is none.
		/// </summary>
		public static T GetThreadProperty<T>(object key)
		{
			lock (syncRoot)
			{
				Dictionary<object, object> thread;
				object value;
				if (threadsProperties.TryGetValue(System.Threading.Thread.CurrentThread.ManagedThreadId, out thread)
					&& thread.TryGetValue(key, out value))
				{
					return (T)value;
				}
			}
			return default(T);
		}

		/// <summary>
		/// Keeps the object under the key for the current thread; null removes the kept one and
		/// disposes it.
		/// </summary>
		public static void SetThreadProperty(object key, object value)
		{
			object previous = null;
			lock (syncRoot)
			{
				int id = System.Threading.Thread.CurrentThread.ManagedThreadId;
				Dictionary<object, object> thread;
				if (!threadsProperties.TryGetValue(id, out thread))
				{
					threadsProperties[id] = thread = new Dictionary<object, object>();
				}
				if (value != null)
				{
					thread[key] = value;
				}
				else if (thread.TryGetValue(key, out previous))
				{
					thread.Remove(key);
				}
			}
			if (previous is IDisposable)
			{
				((IDisposable)previous).Dispose();
			}
		}

		/// <summary>
		/// Disposes the objects of all threads.
		/// </summary>
		public static void DestroyThreadProperties()
		{
			List<object> values = new List<object>();
			lock (syncRoot)
			{
				foreach (Dictionary<object, object> thread in threadsProperties.Values)
				{
					values.AddRange(thread.Values);
				}
				threadsProperties.Clear();
			}
			foreach (object value in values)
			{
				if (value is IDisposable)
				{
					((IDisposable)value).Dispose();
				}
			}
		}

		/// <summary>
		/// The logon of the current thread, made (not yet logged on) when the thread has none.
		/// </summary>
		public static IOutlookLogon Logon
		{
			get
			{
				IOutlookLogon logon = GetThreadProperty<IOutlookLogon>(typeof(IOutlookLogon));
				if (logon == null)
				{
					logon = OutlookUtils.CreateLogon();
					SetThreadProperty(typeof(IOutlookLogon), logon);
				}
				return logon;
			}
			set
			{
				SetThreadProperty(typeof(IOutlookLogon), value);
			}
		}

		/// <summary>
		/// True inside Outlook (the add-in), where the logon is Outlook's own session.
		/// </summary>
		public static bool IsOutlookMode
		{
			get { return isOutlookMode; }
			set { isOutlookMode = value; }
		}

		#endregion

		readonly Dictionary<string, RootContext> roots = new Dictionary<string, RootContext>(StringComparer.OrdinalIgnoreCase);
		bool isAutomaticMode;

		/// <summary>
		/// True when the add-in runs groups by itself (triggers), with nobody to answer.
		/// </summary>
		public bool IsAutomaticMode
		{
			get { return isAutomaticMode; }
			set { isAutomaticMode = value; }
		}

		/// <summary>
		/// Readies the engine inside Outlook, where no executor program loaded it: its own object
		/// types and functions, this component's functions and the libraries.
		/// </summary>
		public static void InitializeEngine()
		{
			PropertyMetadata.Initialize();
			if (!Function.Loaded.ContainsKey(string.Empty))
			{
				Function.Initialize();
			}
			System.Reflection.Assembly assembly = typeof(OutlookExecutor).Assembly;
			if (ComponentInfo.FindBy(assembly) == null)
			{
				ComponentInfo.Load();
			}
			ComponentInfo component = ComponentInfo.FindBy(assembly);
			if (component != null && !Function.Loaded.ContainsKey(component.Id))
			{
				Function.Initialize(assembly);
			}
			RootContext.Libraries.Load();
		}

		/// <summary>
		/// For the add-in: runs on the given logon (on the calling thread), with no rules or
		/// properties of an executor program.
		/// </summary>
		public void Initialize(IOutlookLogon logon, CreateProgressHandler createProgress, CancellationPendingHandler cancellationPending, WriteInfoHandler writeInfo)
		{
			Initialize(null, null, createProgress, cancellationPending, writeInfo, false);
			Logon = logon;
		}

		#region Run

		public override void Run()
		{
			IOutlookLogon logon = Logon;
			bool ownLogon = !logon.IsConnected;
			if (ownLogon)
			{
				string profile = Properties.Get<string>(PropertyProfileName);
				if (!logon.Initialize(profile))
				{
					throw new Exception(string.Format(Resources.Fmt1InvalidProfile, profile));
				}
			}
			try
			{
				OutlookGroup group = new OutlookGroup(logon);
				for (int i = 0; i < Rules.Length; i++)
				{
					group.Rules.Add(new OutlookRule(logon, i, Rules[i]));
				}
				OutlookExecutionContext context = new OutlookExecutionContext(logon, null, null);
				context.SetGroup(group);
				context.IgnoreErrors = Properties.Get<bool>(PropertyIgnoreErrors);
				string[] objects = Properties.Get<string[]>(CliTag.Object);
				if (IsAddressGroup(context.Group))
				{
					context.SetEmails(OutlookEmailsConverter.CreateEmailsFromStrings(logon, objects, false));
					ExecuteAddressGroup(logon.AddressLoader, context);
				}
				else
				{
					context.SetFolders(OutlookItemsConverter.CreateItemsFromStrings(logon, objects, false));
					foreach (string id in Properties.Get<string[]>(CliTag.ObjectId) ?? new string[0])
					{
						context.AddMessage(id);
					}
					ExecuteFolderGroup(logon.FolderLoader, context);
				}
				// Contact groups the rules changed are written.
				logon.AddressLoader.Close(true, false);
			}
			finally
			{
				if (ownLogon)
				{
					Logon = null;
				}
			}
		}

		static bool IsAddressGroup(IOutlookGroup group)
		{
			foreach (IOutlookRule rule in group.Rules)
			{
				if (rule.IteratedType == OutlookItemType.Address)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Runs a group over the stores, folders and items its rules select (or the items the
		/// context names), as GroupFolderLoader plans it.
		/// </summary>
		public void ExecuteFolderGroup(IOutlookFolderLoader loader, OutlookExecutionContext context)
		{
			IProgressControl progress = CreateProgress == null ? null : CreateProgress(new ProgressControlInfo());
			GroupFolderLoader plan = new GroupFolderLoader(loader, context, progress, CancellationPending);

			RunUtilities(plan.PreUtils, context);
			if (plan.MainRules != null)
			{
				Begin(plan.MainRules, context);
				IOutlookItemLoader itemLoader = loader.Logon.ItemLoader;
				if (plan.Items != null)
				{
					foreach (IOutlookItemInfo info in plan.Items)
					{
						if (IsCancelled)
						{
							break;
						}
						RunItem(plan.MainRules, itemLoader.OpenItem(info), progress, context);
					}
				}
				else
				{
					bool processed = false;
					foreach (IOutlookStorageInfo storage in plan.GetStorages())
					{
						processed = true;
						if (progress != null)
						{
							progress.Header = string.Format(Resources.Fmt1ProgressStoragesHeader, storage.Name);
						}
						RunEach(plan.GetStorageRules(storage), storage, storage.Name, context);
						foreach (IOutlookFolderInfo folder in plan.GetFolders(storage))
						{
							if (IsCancelled)
							{
								break;
							}
							if (progress != null)
							{
								progress.Footer = string.Format(Resources.Fmt1ProgressFoldersHeader, folder.Name);
							}
							RunEach(plan.GetFolderRules(folder), folder, folder.Name, context);
							List<IOutlookRule> itemRules = plan.GetItemRules(folder);
							if (itemRules != null)
							{
								foreach (IOutlookItem item in itemLoader.GetItems(plan.Restriction, folder))
								{
									if (IsCancelled)
									{
										break;
									}
									RunItem(itemRules, item, progress, context);
								}
							}
						}
					}
					if (!processed && WriteInfo != null)
					{
						WriteInfo(Resources.StrNoFoldersProcessed, null);
					}
				}
				End(plan.MainRules, context);
			}
			RunUtilities(plan.PostUtils, context);
		}

		/// <summary>
		/// Runs a group over the addresses the context selects, a group's members in its place
		/// when the context expands groups.
		/// </summary>
		public void ExecuteAddressGroup(IOutlookAddressLoader loader, OutlookExecutionContext context)
		{
			List<IOutlookRule> pre = null, main = null, post = null;
			foreach (IOutlookRule rule in context.Group.Rules)
			{
				if (rule.IteratedType != OutlookItemType.Unknown)
				{
					main = main.SafeAdd(rule);
				}
				else if (main == null)
				{
					pre = pre.SafeAdd(rule);
				}
				else
				{
					post = post.SafeAdd(rule);
				}
			}
			RunUtilities(pre, context);
			if (main != null)
			{
				Begin(main, context);
				foreach (IOutlookCheckEmail email in context.Emails ?? new IOutlookCheckEmail[0])
				{
					if (IsCancelled)
					{
						break;
					}
					IOutlookAddress address = loader.GetAddressFromCheck(email);
					if (address == null)
					{
						throw new Exception(string.Format(Resources.Fmt1SpecifyAddresses, email.Name ?? email.Address));
					}
					IOutlookAddressCollection members = address.IsGroup && context.ExpandGroups ? loader.GetAddressMembers(address) : null;
					foreach (IOutlookAddress each in members ?? (IEnumerable<IOutlookAddress>)new IOutlookAddress[] { address })
					{
						string name = each.DisplayName + " <" + each.Email + ">";
						RunEach(main, each, name, context);
					}
				}
				End(main, context);
			}
			RunUtilities(post, context);
		}

		/// <summary>
		/// Forgets the loaded schema and the values its externals kept.
		/// </summary>
		public void ClearExternals(string schema)
		{
			RootContext root;
			if (schema != null && roots.TryGetValue(schema, out root))
			{
				foreach (ObjectManager.Item item in root.GlobalManager)
				{
					if ((item.Object.Flags & ObjectFlags.External) != 0)
					{
						item.Object.Native = null;
					}
				}
				roots.Remove(schema);
			}
		}

		bool IsCancelled
		{
			get { return CancellationPending != null && CancellationPending(); }
		}

		void RunUtilities(List<IOutlookRule> rules, OutlookExecutionContext context)
		{
			if (rules != null)
			{
				foreach (IOutlookRule rule in rules)
				{
					Execute(rule, RunGroup.Root, null, null, context);
				}
			}
		}

		void Begin(List<IOutlookRule> rules, OutlookExecutionContext context)
		{
			foreach (IOutlookRule rule in rules)
			{
				Execute(rule, RunGroup.Begin, null, null, context);
				rule.IsBeginExecuted = true;
			}
		}

		void End(List<IOutlookRule> rules, OutlookExecutionContext context)
		{
			foreach (IOutlookRule rule in rules)
			{
				Execute(rule, RunGroup.End, null, null, context);
				rule.IsEndExecuted = true;
			}
		}

		void RunEach(List<IOutlookRule> rules, object input, string name, OutlookExecutionContext context)
		{
			if (rules != null)
			{
				foreach (IOutlookRule rule in rules)
				{
					Execute(rule, RunGroup.Root, input, name, context);
				}
			}
		}

		/// <summary>
		/// Runs the rules that take items of the item's type on it, then saves what they changed.
		/// </summary>
		void RunItem(List<IOutlookRule> rules, IOutlookItem item, IProgressControl progress, OutlookExecutionContext context)
		{
			string subject = GetSubject(item);
			if (progress != null)
			{
				progress.Footer = string.Format(Resources.Fmt1ProgressMessagesHeader, subject);
			}
			foreach (IOutlookRule rule in rules)
			{
				if (rule.IteratedType == OutlookItemType.Item || rule.IteratedType == item.ItemType)
				{
					Execute(rule, RunGroup.Root, item, subject, context);
				}
			}
			item.ReleaseInternalObject(true, true);
		}

		/// <summary>
		/// Runs one part of the rule's schema (the Input external set to the object), writes its
		/// outcome, and throws the run's error unless errors are ignored.
		/// </summary>
		void Execute(IOutlookRule rule, RunGroup part, object input, string name, OutlookExecutionContext context)
		{
			RootContext root = Open(rule);
			SetExternals(root, rule.Externals ?? new SchemaExternals(), input);
			ConnectorType result = root.Run(part, rule.LoggingLevel);
			if (part != RunGroup.Root)
			{
				return;
			}
			if (WriteInfo != null)
			{
				WriteInfo(Path.GetFileName(rule.Schema) + ": " + (name == null ? string.Empty : name + ": ") + result, null);
			}
			if (result == ConnectorType.Error && !rule.IsIgnoreErrors && !context.IgnoreErrors)
			{
				throw (Exception)root.LastError.Native;
			}
		}

		RootContext Open(IOutlookRule rule)
		{
			RootContext root;
			if (!roots.TryGetValue(rule.Schema, out root))
			{
				root = OpenSchema(rule.Schema);
				SetExternals(root, rule.Externals ?? new SchemaExternals(), null);
				root.Register();
				roots[rule.Schema] = root;
			}
			return root;
		}

		#endregion

		#region Macros

		/// <summary>
		/// A macro's value: an environment variable or the time as the engine expands them, else
		/// a field of the item (subject, body, from, to, cc, received); null for an unknown macro.
		/// </summary>
		public static string Expand(Macro macro, object item, bool html)
		{
			string value = macro.Expand(html);
			if (value != null || item == null)
			{
				return value;
			}
			IOutlookMessage message = item as IOutlookMessage;
			switch (macro.Id.ToLowerInvariant())
			{
				case "subject":
					value = GetSubject(item as IOutlookItem);
					break;
				case "body":
					value = message == null ? null : message.BodyText;
					break;
				case "from":
					value = message == null || message.From == null ? null : message.From.DisplayName;
					break;
				case "to":
					value = message == null ? null : JoinNames(message.To);
					break;
				case "cc":
					value = message == null ? null : JoinNames(message.Cc);
					break;
				case "received":
					value = message == null ? null : DateTime.FromOADate(message.Received).ToString(macro.Format ?? "g");
					break;
				default:
					return null;
			}
			return macro.Trim(value ?? macro.Default ?? string.Empty, html);
		}

		static string JoinNames(List<IOutlookAddress> addresses)
		{
			StringBuilder text = new StringBuilder();
			foreach (IOutlookAddress address in addresses ?? new List<IOutlookAddress>())
			{
				if (text.Length > 0)
				{
					text.Append("; ");
				}
				text.Append(address.DisplayName);
			}
			return text.ToString();
		}

		static string GetSubject(IOutlookItem item)
		{
			return item == null ? null : item.Properties.GetString(Tags.PR_SUBJECT);
		}

		#endregion
	}
}
