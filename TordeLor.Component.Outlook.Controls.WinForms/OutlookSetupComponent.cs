/*
 * Hosts the COM-visible component that Outlook's native side calls into. Initialize stores the
 * profile, UI culture and Outlook version in static fields, then builds the logon, group store,
 * session window and action processor. LoadSettings must follow with a path, because
 * GetSettingsFile joins the static settings root with the profile name. Message events either run
 * matching pending groups at once through the session or are queued on the action processor. Most
 * menu entry points first defer to an open execution dialog, the one piece of modal state they
 * share. Destroy releases everything in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Globalization;
using System.Threading;
using System.Diagnostics;

using TordeLor.Common;
using TordeLor.Controls.WinForms;
using TordeLor.Engine;
using TordeLor.Engine.Component.Outlook;
using TordeLor.Component.Outlook.Native;
using TordeLor.Component.Outlook.Properties;

[ComVisible(true)]
internal sealed class OutlookSetupComponent: IOutlookNativeSetup, IOutlookSetup, IDisposable
{
	/// <summary>
	/// Set only by LoadSettings. Until then it is null, which string concatenation in
	/// GetSettingsFile treats as empty.
	/// </summary>
	private static string settingsRoot;

	public readonly QuickTextRepository QuickTexts = new QuickTextRepository();
	public readonly ExecutionSettings Settings = new ExecutionSettings();

	private ActionProcessor actionProcessor;
	private OutlookSession outlookSession;
	private ExecutionDialog executionDialog;

	private bool isDisposed;

	/// <summary>
	/// Spans six adjacent flag bits. IsEditable ignores them when a schema declares none of them.
	/// </summary>
	private const OutlookManualFlags LocalPlacementMask = (OutlookManualFlags)0x3F0000;

	public OutlookSetupComponent()
	{
		// Visual styles are turned on only when the user has them enabled. DebugWriter is
		// initialised before the first debug line is written.
		if (VisualStyleInformation.IsEnabledByUser)
			Application.EnableVisualStyles();

		DebugWriter.Initialize();
		DebugWriter.WriteDebug("OutlookNativeSetup construction");
	}

	/// <summary>
	/// Static, so every instance shares the version, culture and profile that the last Initialize
	/// call set.
	/// </summary>
	private static OutlookVersion version;

	public static OutlookVersion GetOutlookVersion()
	{
		return version;
	}

	private static void SetOutlookVersion(OutlookVersion value)
	{
		version = value;
	}

	private static CultureInfo cultureInfo;

	public static CultureInfo GetUiCulture()
	{
		return cultureInfo;
	}

	private static void SetUiCulture(CultureInfo value)
	{
		cultureInfo = value;
	}

	private static string profileName;

	public static string GetProfileName()
	{
		return profileName;
	}

	private static void SetProfileName(string value)
	{
		profileName = value;
	}

	public static string GetSettingsFile()
	{
		// Each profile gets its own settings file under the shared root: the root, then a resource
		// string, then the profile name.
		return settingsRoot + ResourceStrings.GetString(-2085467940) + GetProfileName();
	}

	public static string GetSettingsRoot()
	{
		return settingsRoot;
	}

	private OutlookGroupStore groupStore;

	public OutlookGroupStore GetGroupStore()
	{
		return groupStore;
	}

	private void SetGroupStore(OutlookGroupStore value)
	{
		groupStore = value;
	}

	private IOutlookLogon logon;
	public IOutlookLogon Logon
	{
		get
		{
			return logon;
		}
		private set
		{
			logon = value;
		}
	}

	public IOutlookFolderLoader GetFolderLoader()
	{
		// These loader getters dereference Logon, so they throw before Initialize and after
		// Destroy.
		return Logon.FolderLoader;
	}

	public IOutlookItemLoader GetItemLoader()
	{
		return Logon.ItemLoader;
	}

	public IOutlookAddressLoader GetAddressLoader()
	{
		return Logon.AddressLoader;
	}

	public ActionProcessor GetActionProcessor()
	{
		return actionProcessor;
	}

	public void Initialize(
		OutlookVersion version, 
		string profile, 
		object nativeCallback, 
		object session, 
		object addressBook, 
		int lcid
		)
	{
		try
		{
			DebugWriter.WriteDebug("Initialize");

			SetProfileName(profile);
			// Culture is applied to the current thread before anything else, so resources loaded
			// later in this method use the caller's language.
			SetUiCulture(CultureInfo.GetCultureInfo(lcid));
			Thread.CurrentThread.CurrentUICulture = GetUiCulture();
			Utilities.SetUICulture();

			// At least one of session or addressBook is required. When both are null, the profile
			// and culture are already stored before the exception is thrown.
			if ((session == null) && (addressBook == null))
			{
				DebugWriter.WriteDebug("Arguments are null");
				throw new ArgumentException();
			}

			OutlookExecutor.IsOutlookMode = true;
			SetOutlookVersion(version);
			
			DebugWriter.WriteDebug("StorageInfo loading");
			ComponentInfo.Load();

			DebugWriter.WriteDebug("Properties initializing");
			// Property metadata is registered from both assemblies before the logon is created.
			PropertyMetadata.Initialize(typeof(BaseObject).Assembly);
			PropertyMetadata.Initialize(typeof(OutlookExecutor).Assembly);

			DebugWriter.WriteDebug("Logon creating");
			Logon = OutlookUtils.CreateLogon();

			DebugWriter.WriteDebug("Logon strating");
			// The group store and the executor are given the same logon, and only after it is
			// initialised.
			Logon.Initialize(profile, nativeCallback, session, addressBook, false, version);

			SetGroupStore(new OutlookGroupStore(Logon));
			OutlookExecutor.Logon = Logon;

			DebugWriter.WriteDebug("Engine initialization");
			OutlookExecutor.InitializeEngine();
			
			DebugWriter.WriteDebug("Folder loading");
			Logon.FolderLoader.GetAllStorages(true);
			DebugWriter.WriteDebug("VersionStamp updating");

			DebugWriter.WriteDebug("UI initializing");
			// The session is created before the action processor. AutoRunGroups checks the session
			// to decide between running at once and queueing.
			this.outlookSession = new OutlookSession(this);
			this.outlookSession.Create();

			DebugWriter.WriteDebug("Action processor starting");
			this.actionProcessor = new ActionProcessor(this, lcid);
			this.actionProcessor.Start();

			new AboutDialog();
			string loadingText = TordeLor.Engine.Component.Outlook.Properties.Resources.StrLoading;

			DebugWriter.WriteDebug("Initialize finished");
		}
		catch(Exception ex)
		{
			DebugWriter.WriteDebug("Initialize exception: " + ex.Message);
			// The failure is logged and rethrown with its original stack. Whatever this method
			// already created stays in place for Destroy to release.
			throw;
		}
	}

	/// <summary>
	/// Order matters here. The execution dialog's worker is waited on first and the queue is
	/// drained. The session window goes next. Loaders are finalised while the logon is still alive,
	/// and the logon is disposed last. Each released field is nulled, so a repeated call skips it,
	/// but the tracer and loader-storage teardown run again.
	/// </summary>
	public void Destroy()
	{
		DebugWriter.WriteDebug("Comp destroying");

		if (this.executionDialog != null)
		{
			DebugWriter.WriteDebug("backForm destroying");
			this.executionDialog.WaitForWorker();
			this.executionDialog = null;
			DebugWriter.WriteDebug("backForm destroyed");
		}

		// The automatic runs still queued are done, and written to the log, before it closes.
		if (this.actionProcessor != null)
		{
			DebugWriter.WriteDebug("undoRedo destroying");
			this.actionProcessor.Dispose();
			this.actionProcessor = null;
			DebugWriter.WriteDebug("undoRedo destroyed");
		}

		DebugWriter.WriteDebug("Finalize tracer");
		Tracer.Close(false);

		if (this.outlookSession != null)
		{
			DebugWriter.WriteDebug("window destroying");
			this.outlookSession.Dispose();
			this.outlookSession = null;
			DebugWriter.WriteDebug("window destroyed");
		}

		if (this.Logon != null)
		{
			DebugWriter.WriteDebug("Loaders finalizing");
			// Per-logon loaders are finalised before the static loader storages for storages and
			// folders are destroyed.
			this.Logon.FinalizeLoaders();
		}

		DebugWriter.WriteDebug("Trying destroy storages");
		OutlookLoaderStorage<OutlookStorageInfo>.DestroyLoaders();

		DebugWriter.WriteDebug("Trying destroy folders");
		OutlookLoaderStorage<OutlookFolderInfo>.DestroyLoaders();

		if (this.Logon != null)
		{
			((IDisposable)this.Logon).Dispose();
			this.Logon = null;
			DebugWriter.WriteDebug("Logon destroyed");
		}

		DebugWriter.WriteDebug("Comp destroyed");
	}

	public void AutoRunGroups(
		byte[] folderId, 
		byte[] messageId, 
		byte[] groupIds, 
		object nativeMessage,
		OutlookMessageAction action
		)
	{
		// Custom actions run synchronously on the caller's thread, but only while a session
		// exists. Otherwise they fall through to the queue like every other action.
		if ((action == OutlookMessageAction.RunCustomAction) && 
			(this.outlookSession != null))
		{
			try
			{
				// Group ids are resolved against pending groups only. A null result, meaning no
				// ids or no matches, runs nothing.
				List<IOutlookGroup> groups = getGroupList(groupIds, GetGroupStore().GetPendingGroups());

				if (groups != null)
					foreach (IOutlookGroup group in groups)
						this.outlookSession.RunGroup(group, folderId, messageId, nativeMessage);
			}
			catch (Exception ex)
			{
				// An exception from any group is logged and ends the loop. It is not passed back
				// to the caller.
				DebugWriter.Write(ex.Message);
			}
		}
		else if (this.actionProcessor != null)
		{
			// When the action processor is null, the event is dropped.
			StateSnapshot message = new StateSnapshot(
				folderId, messageId, groupIds, null, action);

			this.actionProcessor.Enqueue(message);
		}
	}

	public void OnStorageEvent(byte[] storageID, byte[] parentFolderIDs, byte[] folderID, OutlookStorageEvent eventType)
	{
		// Only the four folder events are handled. Events with a null storage id and all other
		// event types are ignored.
		switch (eventType)
		{
			case OutlookStorageEvent.FolderCreated:
			case OutlookStorageEvent.FolderMoved:
			case OutlookStorageEvent.FolderCopied:
			case OutlookStorageEvent.FolderDeleted:
				if (storageID != null)
				{
					List<byte[]> parentIDs = OutlookUtils.BytesToList(parentFolderIDs);
					byte[] id = OutlookUtils.ArrayCopy(storageID);

					// Folders are reloaded synchronously, then a ReloadFolders action is queued so
					// queued work sees the new tree.
					GetFolderLoader().ReloadFolders(id, parentIDs, eventType);

					if (actionProcessor != null)
						this.actionProcessor.Enqueue(new MessageActionState(OutlookMessageAction.ReloadFolders, null));
				}
				break;
		}
	}

	public Guid EditQuickText(OutlookManualFlags manualFlags, IntPtr windowHandle)
	{
		QuickTextForm quickTextForm = new QuickTextForm(this.QuickTexts);

		// OwnerWindow wraps the native handle so the dialog is modal over the Outlook window.
		// Cancel returns Guid.Empty.
		if (quickTextForm.ShowDialog(new OwnerWindow(windowHandle)) == DialogResult.OK)
			return ((IOutlookPersist)quickTextForm.GetCurrentItem()).Id;

		return Guid.Empty;
	}

	public bool EditMenu(OutlookManualFlags manualFlags, IntPtr windowHandle)
	{
		// While an execution dialog is open, it is brought forward and the menu edit returns
		// false.
		if (!ActivateExecutionDialog())
		{
			Thread.CurrentThread.CurrentUICulture = GetUiCulture();

			SelectSchemaForm form = new SelectSchemaForm(SchemaManagerMode.Select);

			OutlookDisplayHelper.ApplyCulture(form, null);
			form.Initialize(Settings.SchemaFolders, null, r => IsEditable(r, manualFlags));
			// Pre-selects the schemas of pending groups that carry every bit of manualFlags.
			form.FavoriteFiles = GetFiles(GetGroupStore().GetPendingGroups(), manualFlags);

			if (form.ShowDialog(new OwnerWindow(windowHandle)) == DialogResult.OK)
			{
				// On OK, flags are rewritten and missing groups are created. All groups are then
				// saved to the profile's settings file.
				SetFiles(GetGroupStore().GetPendingGroups(), manualFlags, form.FavoriteFiles);
				GetGroupStore().SaveAllGroups(GetSettingsFile());

				return true;
			}
		}

		return false;
	}

	public bool ExecuteContext(
		IOutlookExecutionContext context, 
		OutlookManualFlags manualFlags, 
		IntPtr windowHandle
		)
	{
		// The cast throws if the context did not come from CreateExecutionContext. IsBack is
		// cleared so BackForm_Closed only sees a value set during this run.
		OutlookExecutionContext outlookContext = (OutlookExecutionContext)context;
		outlookContext.IsBack = false;

		if (!ActivateExecutionDialog())
		{
			bool permit = true;

			if ((manualFlags & OutlookManualFlags.AskParameters) != 0)
			{
				const OutlookManualFlags lMask = OutlookManualFlags.ShowOnCustomAction | OutlookManualFlags.ShowOnMainMenu | OutlookManualFlags.ShowOnFolderMenu | OutlookManualFlags.ShowOnToolbar;

				// With AskParameters, the selection and edit prompt appears when there is no rule
				// yet, the rule has a layout, or any show-on placement is requested. Otherwise the
				// run proceeds without a prompt.
				if ((outlookContext.Rule == null) ||
					outlookContext.Rule.HasLayout ||
					(manualFlags & lMask) != 0)
				{
					permit = PrepareSelection(outlookContext, manualFlags, windowHandle);
				}
			}

			if (permit && (outlookContext.Rule != null))
				if (IsCompatibleRule(outlookContext.Rule))
				{
					this.executionDialog = new ExecutionDialog(this, outlookContext);
					// The close handler is attached before showing, so closing the dialog clears
					// the field and disposes or restarts the context.
					this.executionDialog.FormClosed += BackForm_Closed;

					if (this.executionDialog.ShowFor(manualFlags, windowHandle))
						return true;

					this.executionDialog = null;
				}
		}

		// Reached on every path that does not hand the context to a shown dialog, including when a
		// dialog was already open.
		outlookContext.Destroy();
		return false;
	}

	public IOutlookExecutionContext CreateExecutionContext()
	{
		// The context sees both the saved and the pending group lists of the store.
		return new OutlookExecutionContext(Logon, GetGroupStore().GetGroups(), GetGroupStore().GetPendingGroups());
	}

	public void EditOptions(IntPtr windowHandle)
	{
		if (!ActivateExecutionDialog())
		{
			OptionsForm optionsForm = new OptionsForm(this);
			optionsForm.ShowDialog(new OwnerWindow(windowHandle));
		}
	}

	public void ShowAboutDialog(IntPtr windowHandle)
	{
		if (!ActivateExecutionDialog())
		{
			AboutDialog form = new AboutDialog();
			form.ShowDialog(new OwnerWindow(windowHandle));
		}
	}

	public void EditSchemaFolders(IWin32Window owner)
	{
		FolderListForm folderForm = new FolderListForm();
		folderForm.SetFolders(this.Settings.SchemaFolders);

		// Only OK commits. SaveSettings then persists the change and reloads libraries and the
		// log.
		if (folderForm.ShowDialog(owner) == DialogResult.OK)
		{
			this.Settings.SchemaFolders = folderForm.GetFolders();
			SaveSettings();
		}
	}

	public void EditLibraryFolders(IWin32Window owner)
	{
		FolderListForm folderForm = new FolderListForm();
		folderForm.SetFolders(this.Settings.LibraryFolders);

		if (folderForm.ShowDialog(owner) == DialogResult.OK)
		{
			this.Settings.LibraryFolders = folderForm.GetFolders();
			SaveSettings();
		}
	}

	public void EditLogSettings(IWin32Window owner)
	{
		LogSettingsDialog logForm = new LogSettingsDialog();
		logForm.SetLogFolder(this.Settings.LogFolder);
		logForm.SetLogMode(this.Settings.LogMode);
		logForm.SetLogSize(this.Settings.LogSize);

		if (logForm.ShowDialog(owner) == DialogResult.OK)
		{
			this.Settings.LogFolder = logForm.GetLogFolder();
			this.Settings.LogMode = logForm.GetLogMode();
			this.Settings.LogSize = logForm.GetLogSize();
			SaveSettings();
		}
	}

	public OutlookManualFlags GetGroupPlacement(Guid groupId)
	{
		OutlookManualFlags placementFlags = OutlookManualFlags.None;

		// Pending groups are searched before saved ones, so a pending copy wins. An unknown id
		// yields None.
		IOutlookGroup group = FindGroup(groupId, GetGroupStore().GetPendingGroups());

		if (group == null)
			group = FindGroup(groupId, GetGroupStore().GetGroups());

		if (group != null)
			foreach (IOutlookRule rule in group.Rules)
				placementFlags |= rule.RulePlacement;

		return placementFlags;
	}

	public IOutlookPropertyPage CreatePropertyPage()
	{
		return new PropertyPage(this);
	}

	public void LoadSettings(string path)
	{
		// The root is stored first because every settings-file path below is built from it.
		// Initialize must already have created the group store.
		OutlookSetupComponent.settingsRoot = path;
		DebugWriter.WriteDebug("Load settings started");

		GetGroupStore().RefreshGroups(GetSettingsFile());

		DebugWriter.WriteDebug("ExecutionSettings loading");
		// Settings load before libraries, because libraries are read from the loaded
		// LibraryFolders.
		Settings.Load(GetSettingsRoot());
		RootContext.Libraries.Load(Settings.LibraryFolders);
		Settings.LoadLastIds(GetSettingsFile());
		QuickTexts.Load(GetSettingsRoot());
		QuickTexts.SaveDefaults(GetSettingsRoot());

		DebugWriter.WriteDebug("Log file opening");
		OpenLogFile();

		// Queues a ReloadGroups action carrying the freshly refreshed saved groups.
		CheckLogonGroups();
	}

	public void SaveSettings()
	{
		this.Settings.Save(GetSettingsRoot());
		// Libraries are reloaded and the log is reopened, so changed folders, log mode or size
		// take effect at once.
		RootContext.Libraries.Load(this.Settings.LibraryFolders);
		this.QuickTexts.Save(GetSettingsRoot());
		this.Settings.SaveLastIds(GetSettingsFile());
		OpenLogFile();
	}

	public void Dispose()
	{
		// The flag makes Dispose run Destroy only once. Destroy itself has no such guard.
		if (!this.isDisposed)
		{
			Destroy();
			this.isDisposed = true;
		}
	}

	private bool PrepareSelection(OutlookExecutionContext context, OutlookManualFlags manualFlags, IntPtr windowHandle)
	{
		// The schema picker appears only when the context has no group. Cancelling it leaves the
		// context as it was.
		if (context.Group == null)
		{
			Thread.CurrentThread.CurrentUICulture = GetUiCulture();

			SelectSchemaForm form = new SelectSchemaForm(SchemaManagerMode.Run);

			OutlookDisplayHelper.ApplyCulture(form, null);
			form.Initialize(Settings.SchemaFolders, null, r => IsEditable(r, manualFlags));

			if (form.ShowDialog(new OwnerWindow(windowHandle)) == DialogResult.OK)
			{
				IOutlookGroup group = null;
				string schemaFile = form.SelectedFile;

				OutlookManualFlags classFlags = 0;

				// Unless the deleted flag is requested, the first live pending group whose first
				// rule uses the chosen schema is reused, compared without case. Otherwise a new
				// group is created carrying that flag.
				if ((manualFlags & OutlookManualFlags.PR_RULE_COMMENT_DELETED) == 0)
					group = Utilities.Find<IOutlookGroup>(
						GetGroupStore().GetPendingGroups(), 
						delegate(IOutlookGroup g) 
							{ 
								return ((g.ManualFlags & OutlookManualFlags.PR_RULE_COMMENT_DELETED) == 0) &&
									string.Compare(schemaFile, g.Rules[0].Schema, true) == 0; 
							}
						);
				else
					classFlags = OutlookManualFlags.PR_RULE_COMMENT_DELETED;

				if (group == null)
					group = GetSchemaFileGroup(schemaFile, classFlags, true);

				// Folders and emails are read before SetGroup and set again afterwards, so the
				// caller's selection carries over to the chosen group.
				IOutlookCheckItem[] folders = context.Folders;
				IOutlookCheckEmail[] emails = context.Emails;

				context.SetGroup(group);

				if (folders != null)
					context.SetFolders(folders);

				if (emails != null)
					context.SetEmails(emails);
			}
		}

		if ((context.Rule != null) && IsCompatibleRule(context.Rule))
		{
			// The edit form is disposed on every path, and only OK counts as permission.
			using (OutlookRuleEditForm manualForm = new OutlookRuleEditForm(this, context, manualFlags))
				if (manualForm.ShowDialog(new OwnerWindow(windowHandle)) == DialogResult.OK)
					return true;
		}

		return false;
	}

	private bool IsEditable(DataCollection metadata, OutlookManualFlags manualFlags)
	{
		string schemaFile = metadata.Get<string>(ResourceStrings.GetString(-2085456496));
		DataCollection iterator = metadata.Get<DataCollection>(ResourceStrings.GetString(-2085456500));
		OutlookItemType itemType = OutlookRule.GetIteratedType(schemaFile);
		
		OutlookManualFlags placementFlags = OutlookRule.GetRulePlacement(itemType, iterator);

		// WaitSelection and AskParameters are never required of a schema. The local placement bits
		// are also not required when the schema declares none of them.
		OutlookManualFlags accessFlags = 
			OutlookManualFlags.WaitSelection | OutlookManualFlags.AskParameters;

		if ((placementFlags & LocalPlacementMask) == 0)
			accessFlags |= LocalPlacementMask;

		// Every requested bit outside accessFlags must be in the schema's placement, and no
		// requested access bit may be. For example, requesting bit X plus AskParameters passes
		// when the placement has X but not AskParameters.
		return (placementFlags & manualFlags) == (manualFlags & ~accessFlags);
	}

	private string[] GetFiles(IOutlookGroupList list, OutlookManualFlags mask)
	{
		List<string> result = new List<string>();

		foreach (IOutlookGroup group in list)
		{
			// Deleted groups and groups without rules are skipped. A group contributes its first
			// rule's schema only when it carries all of mask, so a zero mask includes every such
			// group.
			if ((group.ManualFlags & OutlookManualFlags.PR_RULE_COMMENT_DELETED) != 0)
				continue;

			if (group.Rules.Count > 0 && (group.ManualFlags & mask) == mask)
			{
				IOutlookRule rule = group.Rules[0];
				result.Add(rule.Schema);
			}
		}

		return result.ToArray();
	}
	
	private void SetFiles(
		IOutlookGroupList list, 
		OutlookManualFlags mask, 
		string[] selectedFiles
		)
	{
		List<string> files = new List<string>();

		foreach (IOutlookGroup group in list)
		{
			// A matched group gains the mask bits. An unmatched group loses them, except
			// WaitSelection and AskParameters, and a null selection clears them from every group.
			if ((group.ManualFlags & OutlookManualFlags.PR_RULE_COMMENT_DELETED) != 0
				|| group.Rules.Count <= 0)
				continue;

			IOutlookRule rule = group.Rules[0];
			bool found = false;

			if (selectedFiles != null)
				foreach (string schemaFile in selectedFiles)
				{
					if (string.Compare(schemaFile, rule.Schema, true) == 0)
					{
						group.ManualFlags |= mask;
						// The selected entry is stored exactly as given, so the case-sensitive
						// Contains below still matches it.
						files.Add(schemaFile);

						found = true;
						break;
					}
				}

			if (!found)
				group.ManualFlags &= ~(mask & ~(OutlookManualFlags.WaitSelection | OutlookManualFlags.AskParameters));
		}

		if (selectedFiles != null)
			foreach (string file in selectedFiles)
				if (!files.Contains(file))
					GetSchemaFileGroup(file, mask, true);
	}

	private IOutlookGroup GetSchemaFileGroup(
		string schemaFile, 
		OutlookManualFlags manualFlags, 
		bool toFavorites
		)
	{
		OutlookRule rule = new OutlookRule(Logon);
		// The schema is set before Name and Description are copied from the rule. AskParameters is
		// always added to the group's flags.
		rule.Schema = schemaFile;

		OutlookGroup inGroup = new OutlookGroup(Logon);
		inGroup.IsEnabled = true;
		inGroup.ManualFlags |= manualFlags | OutlookManualFlags.AskParameters;
		inGroup.Rules.Add(rule);

		inGroup.Name = rule.Name;
		inGroup.Description = rule.Description;

		// Every call adds a new group without checking for duplicates, so callers search first.
		// Favourites go to the pending list, others to the saved list, each under its own section
		// in the profile file.
		if (toFavorites)
		{
			GetGroupStore().GetPendingGroups().Add(inGroup);
			GetGroupStore().SaveGroupUnder(inGroup, ResourceStrings.GetString(-2085456781), GetSettingsFile());
		}
		else
		{
			GetGroupStore().GetGroups().Add(inGroup);
			GetGroupStore().SaveGroupUnder(inGroup, ResourceStrings.GetString(-2085456785), GetSettingsFile());	
		}

		return inGroup;
	}

	private bool IsCompatibleRule(IOutlookRule rule)
	{
		IOutlookRule inRule = rule;

		// A compatible version returns true without showing any UI. An incompatible rule always
		// returns false, and only when the user answers Yes is the help address opened through
		// Process.Start.
		if (Utilities.IsCompatible(inRule.Version))
			return true;

		if (MessageBox.Show(
			Resources2.TextResource44,
			Globals.ProductName, 
			MessageBoxButtons.YesNo,
			MessageBoxIcon.Warning) == DialogResult.Yes)
		{
			Process.Start(ResourceStrings.GetString(-2085456806) + WebSource.AddinIncompatible);
		}

		return false;
	}

	private IOutlookGroup FindGroup(Guid groupId, IOutlookGroupList list)
	{
		// A null list yields null. Otherwise the first group whose id matches is returned.
		if (list != null)
			return Utilities.Find<IOutlookGroup>(
				list, 
				delegate(IOutlookGroup g) { return groupId == g.Id; }
				);

		return null;
	}

	private List<IOutlookGroup> getGroupList(byte[] ids, IOutlookGroupList list)
	{
		// Returns null rather than an empty list when there are no ids or no matches. The order
		// follows the ids, and a repeated id repeats its group.
		List<IOutlookGroup> groups = null;
		if (ids != null)
		{
			List<Guid> guids = OutlookUtils.BytesToGuids(ids);

			foreach (Guid id in guids)
			{
				IOutlookGroup group = FindGroup(id, list);

				if (group != null) 
				{
					if (groups == null)
						groups = new List<IOutlookGroup>();

					groups.Add(group);
				}
			}
		}

		return groups;
	}

	private void CheckLogonGroups()
	{
		if (this.actionProcessor != null)
			this.actionProcessor.Enqueue(new MessageActionState(
				OutlookMessageAction.ReloadGroups, GetGroupStore().GetGroups()));
	}

	private void BackForm_Closed(object sender, FormClosedEventArgs e)
	{
		// The field is cleared before the context is handled, so ActivateExecutionDialog lets new
		// dialogs open again.
		if (this.executionDialog != null)
		{
			OutlookExecutionContext context = this.executionDialog.GetExecutionContext();
			this.executionDialog = null;

			if (context.IsBack)
			{
				// Going back with WaitSelection restarts the same context. In every other case it
				// is destroyed.
				if ((context.ManualFlags & OutlookManualFlags.WaitSelection) == 0)
					context.Destroy();
				else
					context.Restart();

				return;
			}

			context.Destroy();
		}
	}

	private bool ActivateExecutionDialog()
	{
		if (this.executionDialog != null)
		{
			// A minimised dialog is restored and raised. Returning true makes the caller skip its
			// own dialog, which keeps at most one execution dialog open.
			this.executionDialog.WindowState = FormWindowState.Normal;
			this.executionDialog.BringToFront();

			return true;
		}

		return false;
	}

	private void OpenLogFile()
	{
		// Called on load and on every save, so log folder, mode and size changes apply without a
		// restart.
		Tracer.Open(
			this.Settings.LogFolder,
			ResourceStrings.GetString(-2085464351),
			this.Settings.LogMode,
			this.Settings.LogSize
			);
	}
}
