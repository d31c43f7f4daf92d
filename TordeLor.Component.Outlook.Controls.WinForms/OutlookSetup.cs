/*
 * Hosts the managed side of an Outlook add-in as one COM-visible object that the native add-in
 * drives. Initialize binds culture, engine and managers to the MAPI session, LoadSettings reads
 * groups and settings from the user folder, and Start runs a WinForms message loop until Stop. The
 * other members serve the native host: rule selection, menu editing, option and registration
 * dialogs, running groups for new messages, and keeping each group's placement flags in step with
 * what the user picks. Static fields hold the live instance, Outlook version, UI culture and file
 * locations for other code to read. While a quick-launch form is open, most dialog entry points
 * only bring that form forward, and Destroy tears everything down once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using TordeLor.Common;
using TordeLor.Common.Files;
using TordeLor.Common.Shared;
using TordeLor.Component.Outlook.Native;
using TordeLor.Component.Outlook.Properties;
using TordeLor.Controls.WinForms;
using TordeLor.Engine;
using TordeLor.Engine.Component.Outlook;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
  /// <summary>
  /// Exposed to COM so the native add-in can call it; the constructor admits one live instance at a
  /// time, and Destroy clears it so a new one can be created.
  /// </summary>
  [ComVisible(true)]
  internal sealed class OutlookSetup :
      IOutlookNativeSetup, IOutlookSetup, IDisposable
  {
    /// <summary>
    /// Event placements that SelectRule keeps from the context when editing a public folder, and
    /// the fallback set that SetFavoriteSchemas clears when a schema leaves the favorites.
    /// </summary>
    private const OutlookManualFlags EventFlags = OutlookManualFlags.RUNATSEND | OutlookManualFlags.RUNATOPEN | OutlookManualFlags.RUNAFTERATTACHSAVE
                                                  | OutlookManualFlags.RUNATWRITE | OutlookManualFlags.RUNAFTERATTACHSAVECLOSED
                                                  | OutlookManualFlags.RUNONFOLDERITEMCHANGECLOSED | OutlookManualFlags.EDITONLYMENU
                                                  | OutlookManualFlags.RUNATCLOSING;
    /// <summary>
    /// Both closed-item variants, cleared together by SetFavoriteSchemas when the placement holds
    /// either of them.
    /// </summary>
    private const OutlookManualFlags ClosedFlags = OutlookManualFlags.RUNAFTERATTACHSAVECLOSED | OutlookManualFlags.RUNONFOLDERITEMCHANGECLOSED;
    /// <summary>
    /// MatchesPlacement ignores this mask when a schema's placement has none of its bits;
    /// SetFavoriteSchemas clears its overlap with the placement for folder-change menus.
    /// </summary>
    private const OutlookManualFlags FolderChangeFlags = (OutlookManualFlags)0x3F0000;
    /// <summary>
    /// SetFavoriteSchemas clears this mask's overlap with the placement when the placement holds
    /// RUNAFTERATTACHSAVE.
    /// </summary>
    private const OutlookManualFlags AttachmentSaveFlags = (OutlookManualFlags)0x3F000000;

    /// <summary>
    /// Set only by LoadSettings; before that, GetGroupsFilePath returns just the separator followed
    /// by the file name.
    /// </summary>
    private static string userFolder;
    /// <summary>
    /// Filled by LoadSettings and written by SaveSettings; the schema folders feed every schema
    /// picker, and the log values feed OpenTracer.
    /// </summary>
    public readonly ExecutionSettings Settings = new ExecutionSettings();
    /// <summary>
    /// Holds the "show purchased" choice, which the schema pickers save at once whenever the user
    /// changes it, even if the dialog is cancelled.
    /// </summary>
    public readonly OutlookCustomActions CustomActions = new OutlookCustomActions();
    /// <summary>
    /// Non-null while a quick-launch run is open; ActivateQuickLaunch uses it to block other
    /// dialogs, and it is cleared on close, on a failed run and in Destroy.
    /// </summary>
    private QuickLaunchForm quickLaunchForm;
    /// <summary>
    /// Created at the end of Initialize; AutoRunGroups does nothing while it is null, and Destroy
    /// sets it to null first.
    /// </summary>
    private ViewHook viewHook;
    private bool disposed;
    private static OutlookSetup instance;
    private static OutlookVersion outlookVersion;
    private static string groupsFileName;
    private static CultureInfo uiCulture;
    /// <summary>
    /// Owns the group list that nearly every member reads; it is null until Initialize has run.
    /// </summary>
    private ActionManager actionManager;
    private ApplicationContext applicationContext;
    /// <summary>
    /// Makes a second Destroy a no-op, just as disposed does for Dispose.
    /// </summary>
    private bool destroyed;

    /// <summary>
    /// Imported by ordinal from the add-in DLL; CheckRuleLicense calls it with the lower-cased
    /// schema name, mode 1 and no data.
    /// </summary>
    [DllImport("TordeLor.Component.Outlook.Addin.dll", EntryPoint = "#7", CallingConvention = CallingConvention.Cdecl, SetLastError = true, CharSet = CharSet.Unicode)]
    internal static extern Int32 QueryRuleState(String name, Int32 mode, String data);

    /// <summary>
    /// Throws if an instance is already registered. SetCompatibleTextRenderingDefault must run
    /// before the process creates any window, or WinForms throws, so it belongs here at first
    /// construction.
    /// </summary>
    public OutlookSetup()
    {
      if (GetInstance() != null)
        throw new Exception("Environment error");

      SetInstance(this);

      if (VisualStyleInformation.IsEnabledByUser)
        Application.EnableVisualStyles();

      Application.SetCompatibleTextRenderingDefault(false);
    }

    public static OutlookSetup GetInstance()
    {
      return instance;
    }

    private static void SetInstance(OutlookSetup value)
    {
      instance = value;
    }

    public static OutlookVersion GetOutlookVersion()
    {
      return outlookVersion;
    }

    private static void SetOutlookVersion(OutlookVersion value)
    {
      outlookVersion = value;
    }

    public static string GetGroupsFileName()
    {
      return groupsFileName;
    }

    private static void SetGroupsFileName(String value)
    {
      groupsFileName = value;
    }

    public static CultureInfo GetUICulture()
    {
      return uiCulture;
    }

    private static void SetUICulture(CultureInfo value)
    {
      uiCulture = value;
    }

    /// <summary>
    /// Example: with the user folder "Data" and the file name "groups.xml" on Windows, the result
    /// is "Data\groups.xml".
    /// </summary>
    public static String GetGroupsFilePath()
    {
      return userFolder + Path.DirectorySeparatorChar + GetGroupsFileName();
    }

    public static String GetUserFolder()
    {
      return userFolder;
    }

    public ActionManager GetActionManager()
    {
      return actionManager;
    }

    private void SetActionManager(ActionManager value)
    {
      actionManager = value;
    }

    /// <summary>
    /// Only when a schema file is given are the schema name (the file name without its extension)
    /// and the product name from its metadata read; otherwise both stay null. The culture is
    /// applied before the form is built so its resources load in the UI culture, then again to set
    /// its font. Returns the entered product key on OK, otherwise null.
    /// </summary>
    public static String ShowRegisterForm(WebSource source, String caption, String schemaFile, IntPtr owner)
    {
      String schemaName = null;
      String productName = null;

      if (!String.IsNullOrEmpty(schemaFile))
      {
        schemaName = Path.GetFileNameWithoutExtension(schemaFile);

        using (var file = SchemaFile.Open(schemaFile))
        {
          productName = file.ReadMetadata().Get<String>("PRODUCTNAME");
        }
      }

      ApplyCulture(null, null);

      var form = new RegisterForm(source, schemaName, productName, caption);

      ApplyCulture(form, null);

      if (form.ShowDialog(new OutlookWindow(owner)) == DialogResult.OK)
        return form.ProductKey;

      return null;
    }

    /// <summary>
    /// Returns true when native registration succeeds with a nonzero license type, or failing that
    /// when the rule state is 10 or less. Otherwise it shows the modal register form when register
    /// is set, or the modeless purchase form, and returns false in both cases whatever the user
    /// does.
    /// </summary>
    public static Boolean CheckRuleLicense(IOutlookRule rule, Boolean register, IntPtr owner)
    {
      var schemaName = Path.GetFileNameWithoutExtension(rule.Schema);

      LicenseType licenseType;
      var result = NativeMethods.Register(null, out licenseType, schemaName.ToLower());
      if (result == 0 && licenseType != 0)
        return true;

      var state = QueryRuleState(schemaName.ToLower(), 1, null);
      if (state <= 10)
        return true;

      if (register)
        ShowRegisterForm(WebSource.PurchaseOutlookRule, Messages.RegisterRuleText(), rule.Schema, owner);
      else
        ShowPurchaseForm(WebSource.PurchaseRestrictedOutlookRule, Messages.RegisterRuleText(), rule.Schema, rule.Name, owner);

      return false;
    }

    /// <summary>
    /// Shown modeless, so this returns as soon as the form opens.
    /// </summary>
    public static void ShowPurchaseForm(WebSource source, String caption, String schemaFile, String ruleName, IntPtr owner)
    {
      var form = new PurchaseForm(source, caption, schemaFile, ruleName);
      FormUtils.SetOwner(form, owner);

      form.Show();
    }

    /// <summary>
    /// A null culture falls back to the stored UI culture; if that is null too, the thread culture
    /// stays as it was. With a null form only the culture is changed.
    /// </summary>
    public static void ApplyCulture(Form form, CultureInfo culture)
    {
      if (culture == null)
        culture = GetUICulture();

      if (culture != null)
        Thread.CurrentThread.CurrentUICulture = culture;

      if (form == null) return;

      form.Font = Utilities.GetFont();
    }

    /// <summary>
    /// True when the schema's placement holds every requested bit that is not ignored and none of
    /// the requested bits that are. Example: with flags RUNATSEND|DESIGNONLY and placement
    /// RUNATSEND|RUNATOPEN, both sides reduce to RUNATSEND, so the schema matches; had the
    /// placement also held DESIGNONLY, it would not.
    /// </summary>
    public static Boolean MatchesPlacement(DataCollection schema, OutlookManualFlags flags)
    {
      var schemaName = schema.Get<String>("SCHEMANAME");
      var parameters = schema.Get<DataCollection>("SCHEMAPARAMS");

      var placement = OutlookRule.GetRulePlacement(OutlookRule.GetIteratedType(schemaName), parameters);

      var ignored = OutlookManualFlags.RUNATCLOSING | OutlookManualFlags.DESIGNONLY | OutlookManualFlags.RUNAFTERMESSAGE
                    | OutlookManualFlags.RESTARTABLE | OutlookManualFlags.EDITPUBLICFOLDER;
      // A schema that sets no folder-change bits is not held to any folder-change bits in the
      // request.
      if ((placement & FolderChangeFlags) == 0)
        ignored |= FolderChangeFlags;

      return (placement & flags) == (flags & ~ignored);
    }

    /// <summary>
    /// Returns null without showing anything while quick launch is open; the integer source is cast
    /// to WebSource unchecked.
    /// </summary>
    public String ShowRegisterDialog(Int32 source, String caption, String schemaFile, IntPtr owner)
    {
      if (ActivateQuickLaunch())
        return null;

      return ShowRegisterForm((WebSource)source, caption, schemaFile, owner);
    }

    /// <summary>
    /// Returns true whenever the context ends with a group, so a valid preset groupId yields true
    /// even if the dialogs are cancelled; on true, groupId comes back in "D" format. The context is
    /// destroyed once SelectRule returns.
    /// </summary>
    public bool EditCustomAction(ref String groupId, ref String groupName, IntPtr owner)
    {
      var result = false;
      var context = (OutlookExecutionContext) CreateExecutionContext();
      context.ManualFlags = OutlookManualFlags.EDITONLYMENU;

      try
      {
        // Text that is not a valid GUID is swallowed, leaving the context without a group so
        // SelectRule opens the schema picker.
        if (!String.IsNullOrEmpty(groupId))
        {
          var id = new Guid(groupId);
          context.SetGroup(id);
        }
      }
      catch (Exception) { }

      SelectRule(context, owner);

      if (context.Group != null)
      {
        var id = context.Group.Id;

        groupId = id.ToString("D");
        groupName = context.Group.Name;
        result = true;
      }

      context.Destroy();

      return result;
    }

    /// <summary>
    /// Any exception is logged and rethrown, so the native caller sees the failure. A null session
    /// is rejected after the groups file name and culture are stored, but before Outlook mode,
    /// version, managers or engine are set.
    /// </summary>
    public void Initialize(OutlookVersion version, String fileName, Object application, Object session, Int32 localeId)
    {
      try
      {
        DebugWriter.Initialize(StaticLoaders.Manager);
        DebugWriter.Write(LogLevel.Normal, "Initializing...");
        DebugWriter.Write(LogLevel.Normal, "OutlookSetup.Initialize");

        SetGroupsFileName(fileName);

        // GetCultureInfo throws for a locale id that is unsupported, and the catch below logs and
        // rethrows that.
        SetUICulture(CultureInfo.GetCultureInfo(localeId));
        Utilities.SetUICulture(GetUICulture());

        if (session == null)
        {
          DebugWriter.Write(LogLevel.Normal, "MAPI namespace is null");
          throw new ArgumentException();
        }

        OutlookExecutor.IsOutlookMode = true;

        SetOutlookVersion(version);
        DebugWriter.Write(LogLevel.Normal, "Initializing session manager...");

        ComponentInfo.Load();
        DebugWriter.Write(LogLevel.Normal, "Core Utilities Identified");

        PropertyMetadata.Initialize(typeof(BaseObject).Assembly);
        PropertyMetadata.Initialize(typeof(OutlookExecutor).Assembly);
        DebugWriter.Write(LogLevel.Normal, "Initialized Core Utilities");

        // Both managers are bound to the same session and version before the ActionManager and
        // engine that depend on them are created.
        StaticLoaders.RootManager.Initialize(session, version, RJFlags.ANSI);
        StaticLoaders.Manager.Initialize(session, version, RJFlags.ANSI);
        DebugWriter.Write(LogLevel.Normal, "Managers Initialized...");

        SetActionManager(new ActionManager());
        DebugWriter.Write(LogLevel.Normal, "Action Manager Loaded...");

        OutlookExecutor.InitializeEngine();
        DebugWriter.Write(LogLevel.Normal, "Engine Initialized...");

        var storages = StaticLoaders.Manager.StorageLoader.Storages;
        DebugWriter.Write(LogLevel.Normal, "Storages have been initialized...");

        DebugWriter.Write(LogLevel.Normal, "About to initialize Hook...");
        viewHook = new ViewHook(this);

        new AboutForm();
        var loadingText = TordeLor.Engine.Component.Outlook.Properties.Resources.StrLoading;
        DebugWriter.Write(LogLevel.Normal, "Form Loaded...");
      }
      catch (Exception ex)
      {
        DebugWriter.Write(LogLevel.Normal, "Exception while initializing: " + ex.Message);
        throw;
      }
    }

    /// <summary>
    /// Blocks the calling thread in a message loop until Stop calls ExitThread on this context.
    /// </summary>
    public void Start()
    {
      applicationContext = new ApplicationContext();
      Application.Run(applicationContext);
    }

    public void Stop()
    {
      if (applicationContext != null)
      {
        applicationContext.ExitThread();
        applicationContext = null;
      }
    }

    /// <summary>
    /// Does nothing without a manager. A failure in UninitializeMAPI is only logged, so the manager
    /// reference is still cleared.
    /// </summary>
    public void CloseManager()
    {
      if (!StaticLoaders.HasManager) return;

      ((IRJPersistObject)StaticLoaders.Manager).Free();

      try
      {
        StaticLoaders.Manager.UninitializeMAPI();
      }
      catch (Exception e)
      {
        DebugWriter.Write(LogLevel.Error, "StaticLoaders.Manager.UninitializeMAPI failed: " + e.Message);
      }

      StaticLoaders.Manager = null;
    }

    /// <summary>
    /// Clearing the hook first makes AutoRunGroups ignore any further calls. Clearing the instance
    /// lets a new OutlookSetup be constructed.
    /// </summary>
    public void Destroy()
    {
      if (destroyed) return;
      DebugWriter.Write(LogLevel.Normal, "Outlook Shutting Down");

      viewHook = null;

      if (quickLaunchForm != null)
      {
        DebugWriter.Write(LogLevel.Normal, "Closing QuickLaunch...");

        quickLaunchForm.CloseForm();
        quickLaunchForm = null;

        DebugWriter.Write(LogLevel.Normal, "Closed");
      }

      DebugWriter.Write(LogLevel.Normal, "Closing Tracer...");

      Tracer.Close(false);

      DebugWriter.Write(LogLevel.Normal, "Closing Session Manager...");

      CloseManager();

      StaticLoaders.DestroyThreadProperties();
      SetInstance(null);

      // The second collect picks up objects that became unreachable only once the first round of
      // finalizers ran.
      GC.Collect();
      GC.WaitForPendingFinalizers();
      GC.Collect();
      GC.WaitForPendingFinalizers();

      destroyed = true;
    }

    /// <summary>
    /// Acts only for new messages while the hook exists; ids with no matching group are skipped,
    /// and errors are logged instead of passed back to the native caller.
    /// </summary>
    public void AutoRunGroups(Byte[] entryId, Byte[] storeId, Byte[] folderId, Byte[] groupIds, Object item, OutlookMessageAction action)
    {
      List<IOutlookGroup> groups = null;

      if (action == OutlookMessageAction.NewMessage && viewHook != null)
        try
        {
          groups = FindGroups(groupIds, GetActionManager().GetGroups());

          if (groups != null)
          {
            foreach (var group in groups)
              viewHook.RunGroup(group, entryId, storeId, folderId, item);
          }
        }
        catch (Exception er)
        {
          DebugWriter.Write(LogLevel.Error, er.Message);
        }
    }

    /// <summary>
    /// Returns true only when the dialog closes with OK.
    /// </summary>
    public bool EditQuickLaunch(IOutlookExecutionContext context, OutlookManualFlags flags, IntPtr owner)
    {
      var manager = new QuickLaunchManager(context, flags);
      return manager.ShowDialog(new OutlookWindow(owner)) == DialogResult.OK;
    }

    public void ReloadManager()
    {
      var manager = StaticLoaders.Manager;

      ((IRJPersistObject)manager).Reload();
    }

    /// <summary>
    /// Offers schemas matching the placement and pre-selects those already attached to non-menu
    /// groups. On OK the favorites are written with RUNAFTERMESSAGE added and the groups are
    /// stored; the notice is shown when favorites are chosen with no prior ids, or when some group
    /// with the placement is missing from groupIds.
    /// </summary>
    public bool EditMenu(String groupIds, OutlookManualFlags placement, IntPtr owner)
    {
      if (ActivateQuickLaunch())
        return false;

      ApplyCulture(null, null);

      var form = new SelectSchemaForm(SchemaManagerMode.EditCustomAction);

      ApplyCulture(form, null);
      form.Initialize(Settings.SchemaFolders, null, schema => MatchesPlacement(schema, placement));
      form.FavoriteFiles = GetFavoriteSchemas(GetActionManager().GetGroups(), placement);
      form.ShowPurchased = CustomActions.GetShowPurchased();

      var result = form.ShowDialog(new OutlookWindow(owner));
      if (CustomActions.GetShowPurchased() != form.ShowPurchased)
      {
        CustomActions.SetShowPurchased(form.ShowPurchased);
        CustomActions.Save(GetUserFolder());
      }

      if (result == DialogResult.OK)
      {
        SetFavoriteSchemas(GetActionManager().GetGroups(), placement | OutlookManualFlags.RUNAFTERMESSAGE, form.FavoriteFiles);
        GetActionManager().Store(GetGroupsFilePath());

        if (form.FavoriteFiles != null)
        {
          var changed = false;

          if (String.IsNullOrEmpty(groupIds))
          {
            if (form.FavoriteFiles.Length != 0) changed = true;
          }

          if (!String.IsNullOrEmpty(groupIds))
          {
            foreach (var group in GetActionManager().GetGroups())
              if ((group.ManualFlags & placement) == placement)
              {
                // groupIds is searched as text for the upper-case "D" form, so the caller's ids
                // must be upper case to count.
                var id = group.Id.ToString("D").ToUpper();
                if (groupIds.Contains(id)) continue;

                changed = true;
                break;
              }
          }

          if (changed)
            ShowPlacementNotice(placement);
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// Shown on any version except Outlook 2003, and only when the flags hold neither
    /// attachment-save nor folder-change; on Outlook 2007 a RUNATSEND placement is also skipped.
    /// Example: RUNATOPEN on 2007 shows the notice, RUNATSEND on 2007 does not.
    /// </summary>
    public void ShowPlacementNotice(OutlookManualFlags flags)
    {
      if (GetOutlookVersion() != OutlookVersion.Outlook2003)
      {
        if ((flags & (OutlookManualFlags.RUNAFTERATTACHSAVE | OutlookManualFlags.RUNONFOLDERITEMCHANGE)) == 0)
        {
          if (((flags & OutlookManualFlags.RUNATSEND) == 0) || GetOutlookVersion() != OutlookVersion.Outlook2007)
            MessageBox.Show(Messages.PlacementNoticeText(), Globals.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
      }
    }

    /// <summary>
    /// An unknown group, or one with a null rule list, counts as valid; an empty rule list is valid
    /// too, since All is true on no elements.
    /// </summary>
    public Boolean ValidateGroup(Guid groupId)
    {
      var group = GetActionManager().GetGroups().GetGroup(groupId);
      if ((group != null) && (group.Rules != null))
        return group.Rules.All(rule => File.Exists(rule.Schema));

      return true;
    }

    /// <summary>
    /// An unknown id is a no-op; otherwise the whole remaining list is saved.
    /// </summary>
    public void DeleteGroup(Guid groupId)
    {
      var groups = GetActionManager().GetGroups();
      var group = groups.GetGroup(groupId);

      if (group == null) return;
      groups.Remove(group);
      GetActionManager().SaveGroups(GetGroupsFilePath());
    }

    /// <summary>
    /// A design-only run goes through SelectRule when there is no rule yet, the rule has a layout,
    /// or the flags hold an event or menu placement. On a successful run the context is freed but
    /// not destroyed, because the quick-launch form keeps it until OnQuickLaunchClosed; every other
    /// path frees and destroys it here.
    /// </summary>
    public bool ExecuteContext(IOutlookExecutionContext executionContext, OutlookManualFlags flags, IntPtr owner)
    {
      var context = (OutlookExecutionContext) executionContext;
      context.ManualFlags = flags;
      context.IsBack = false;

      if (!ActivateQuickLaunch())
      {
        var proceed = true;
        if ((context.ManualFlags & OutlookManualFlags.DESIGNONLY) != 0)
          if (context.Rule == null || context.Rule.HasLayout
              || (context.ManualFlags & (OutlookManualFlags.RUNATSEND | OutlookManualFlags.RUNAFTERATTACHSAVE | OutlookManualFlags.RUNATWRITE
                                         | OutlookManualFlags.EDITONLYMENU | OutlookManualFlags.RUNATCLOSING)) != 0)
            proceed = SelectRule(context, owner);

        if (proceed && context.Rule != null && IsRuleCompatible(context.Rule))
        {
          quickLaunchForm = new QuickLaunchForm(this, context);
          quickLaunchForm.FormClosed += OnQuickLaunchClosed;

          if (quickLaunchForm.Run(context.ManualFlags, owner))
          {
            context.Free();
            return true;
          }

          quickLaunchForm = null;
        }
      }

      context.Free();
      context.Destroy();
      return false;
    }

    /// <summary>
    /// The context works on the live group list and takes its log level from the current settings.
    /// </summary>
    public IOutlookExecutionContext CreateExecutionContext()
    {
      ComCleaner cleaner = null;
      var context = new OutlookExecutionContext(cleaner, GetActionManager().GetGroups());

      context.LogLevel = Settings.LogLevel;

      return context;
    }

    public void EditOptions(IntPtr owner)
    {
      if (ActivateQuickLaunch())
        return;

      var form = new SettingsForm(this);

      form.ShowDialog(new OutlookWindow(owner));
    }

    public void ShowAboutDialog(IntPtr owner)
    {
      if (ActivateQuickLaunch())
        return;

      var form = new AboutForm();

      form.ShowDialog(new OutlookWindow(owner));
    }

    /// <summary>
    /// Settings are saved, and the tracer reopened, only when the dialog closes with OK; the same
    /// holds for the two editors below.
    /// </summary>
    public void EditSchemaFolders(IWin32Window owner)
    {
      var form = new FolderForm(Settings.SchemaFolders);
      if (form.ShowDialog(owner) != DialogResult.OK) return;

      Settings.SchemaFolders = form.GetFolders();
      SaveSettings();
    }

    public void EditLibraryFolders(IWin32Window owner)
    {
      var form = new FolderForm(Settings.LibraryFolders);
      if (form.ShowDialog(owner) != DialogResult.OK) return;

      Settings.LibraryFolders = form.GetFolders();
      SaveSettings();
    }

    public void EditLogSettings(IWin32Window owner)
    {
      var form = new DebugForm(Settings.LogFolder, Settings.LogMode, Settings.LogSize);
      if (form.ShowDialog(owner) != DialogResult.OK) return;

      Settings.LogFolder = form.GetLogFolder();
      Settings.LogMode = form.GetLogMode();
      Settings.LogSize = form.GetLogSize();

      SaveSettings();
    }

    /// <summary>
    /// The result is DEFAULT combined with the placement of each of the group's rules; the group's
    /// own ManualFlags are not read, and an unknown id gives DEFAULT alone.
    /// </summary>
    public OutlookManualFlags GetGroupPlacement(Guid groupId)
    {
      var placement = OutlookManualFlags.DEFAULT;
      var group = FindGroup(groupId, GetActionManager().GetGroups());

      if (group != null)
        foreach (var rule in group.Rules)
          placement |= rule.RulePlacement;

      return placement;
    }

    public IOutlookPropertyPage CreatePropertyPage()
    {
      return new OptionsPropertyPage(this);
    }

    /// <summary>
    /// The user folder must be set first because the groups path is built from it; the tracer is
    /// opened last so it uses the log settings just loaded.
    /// </summary>
    public void LoadSettings(String folder)
    {
      userFolder = folder;

      DebugWriter.Write(LogLevel.Normal, "Outlook User Folder Load Complete");
      GetActionManager().LoadGroups(GetGroupsFilePath());

      DebugWriter.Write(LogLevel.Normal, "Outlook Custom Action Load Complete");
      Settings.Load(GetUserFolder());

      CustomActions.Load(GetUserFolder());

      DebugWriter.Write(LogLevel.Normal, "Outlook Settings Load Complete");
      OpenTracer();
    }

    /// <summary>
    /// Reopening the tracer lets changed log folder, mode or size take effect at once.
    /// </summary>
    public void SaveSettings()
    {
      Settings.Save(GetUserFolder());
      CustomActions.Save(GetUserFolder());
      OpenTracer();
    }

    public void Dispose()
    {
      if (!disposed)
      {
        Destroy();
        disposed = true;
      }
    }

    /// <summary>
    /// Without a group, the schema picker runs first and its pick is bound to an existing group
    /// with the same first-rule schema or to a new one. With a group and a compatible rule, the
    /// rule form decides; outside debug mode, a domain-joined machine turns OK into false after a
    /// warning and a web page.
    /// </summary>
    private Boolean SelectRule(OutlookExecutionContext context, IntPtr owner)
    {
      if (context.Group == null)
      {
        ApplyCulture(null, null);

        var form = new SelectSchemaForm(SchemaManagerMode.NewCustomAction);
        ApplyCulture(form, null);
        form.Initialize(Settings.SchemaFolders, null, schema => MatchesPlacement(schema, context.ManualFlags));

        form.ShowPurchased = CustomActions.GetShowPurchased();

        var result = form.ShowDialog(new OutlookWindow(owner));
        if (CustomActions.GetShowPurchased() != form.ShowPurchased)
        {
          CustomActions.SetShowPurchased(form.ShowPurchased);
          CustomActions.Save(GetUserFolder());
        }

        if (result == DialogResult.OK)
        {
          IOutlookGroup group = null;
          var schemaFile = form.SelectedFile;
          var placement = OutlookManualFlags.DEFAULT;
          if ((context.ManualFlags & OutlookManualFlags.EDITONLYMENU) != 0)
            placement = OutlookManualFlags.EDITONLYMENU;
          else if ((context.ManualFlags & OutlookManualFlags.EDITPUBLICFOLDER) != 0)
          {
            // & binds tighter than |, so only the context's event bits are kept before the three
            // fixed flags are added; RUNATCLOSING is then removed, and a group must hold all of
            // the result to be reused.
            placement = context.ManualFlags & EventFlags | OutlookManualFlags.EDITPUBLICFOLDER | OutlookManualFlags.DESIGNONLY
                        | OutlookManualFlags.RUNAFTERMESSAGE;
            placement = placement & ~OutlookManualFlags.RUNATCLOSING;
            group = GetActionManager().GetGroups().FirstOrDefault(item => (item.ManualFlags & placement) == placement
                                                                           && item.Rules.Count > 0
                                                                           && string.Compare(item.Rules[0].Schema, schemaFile, true) == 0);
          }
          else
            group = GetActionManager().GetGroups().FirstOrDefault(item => (item.ManualFlags & OutlookManualFlags.EDITONLYMENU) == placement
                                                                           && item.Rules.Count > 0
                                                                           && string.Compare(item.Rules[0].Schema, schemaFile, true) == 0);

          if (group == null)
            group = CreateGroup(schemaFile, placement);

          context.SetGroup(group);
        }
      }

      if (context.Group != null && context.Rule != null && IsRuleCompatible(context.Rule))
      {
        var form = new RuleForm(this, context);

        if (form.ShowDialog(new OutlookWindow(owner)) == DialogResult.OK)
        {
          // A missing debug mode counts the same as 0.
          if ((!Globals.DebugMode.HasValue) || (Globals.DebugMode.Value == 0))
            if (NativeMethods.IsDomainJoined())
            {
              MessageBox.Show(Messages.DomainJoinedText(), Globals.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
              Utilities.OpenUrl("https://www.product.example/domain/" + Path.GetFileNameWithoutExtension(context.Rule.Schema) + ".rdl");
              return false;
            }

          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Menu-only groups are skipped; a group counts when it has a rule and holds every placement
    /// bit, and its first rule's schema is listed, so two such groups with one schema list it
    /// twice.
    /// </summary>
    private string[] GetFavoriteSchemas(IOutlookGroupList groups, OutlookManualFlags placement)
    {
      var schemas = new List<String>();

      foreach (IOutlookGroup group in groups)
      {
        if ((group.ManualFlags & OutlookManualFlags.EDITONLYMENU) != 0) continue;

        if (group.Rules.Count > 0 && (group.ManualFlags & placement) == placement)
        {
          var rule = group.Rules[0];
          schemas.Add(rule.Schema);
        }
      }

      return schemas.ToArray();
    }

    /// <summary>
    /// Adds the placement to each non-menu group whose first-rule schema is in the list, compared
    /// without case; from the others it removes part of the placement. Listed schemas with no group
    /// get new groups. Example: from EditMenu, RUNATSEND|RUNAFTERMESSAGE holds no attachment,
    /// folder or closed bit, so only RUNATSEND, the part inside EventFlags, is removed.
    /// </summary>
    private void SetFavoriteSchemas(IOutlookGroupList groups, OutlookManualFlags placement, String[] schemaFiles)
    {
      var assigned = new List<String>();

      foreach (IOutlookGroup group in groups)
      {
        if ((group.ManualFlags & OutlookManualFlags.EDITONLYMENU) != 0) continue;

        if (group.Rules.Count > 0)
        {
          var rule = group.Rules[0];

          var found = false;
          if (schemaFiles != null)
            foreach (var schemaFile in schemaFiles)
            {
              if (string.Compare(schemaFile, rule.Schema, true) == 0)
              {
                group.ManualFlags |= placement;
                assigned.Add(schemaFile);
                found = true;
                break;
              }
            }

          if (!found)
            if ((placement & OutlookManualFlags.RUNAFTERATTACHSAVE) != 0)
              group.ManualFlags &= ~(placement & AttachmentSaveFlags);
            else if ((placement & OutlookManualFlags.RUNONFOLDERITEMCHANGE) != 0)
              group.ManualFlags &= ~(placement & FolderChangeFlags);
            else if ((placement & ClosedFlags) != 0)
              group.ManualFlags &= ~(placement & ClosedFlags);
            else
              group.ManualFlags &= ~(placement & EventFlags);
        }
      }

      // A null list clears the placement from all groups and creates none.
      if (schemaFiles == null)
        return;

      foreach (var schemaFile in schemaFiles)
      {
        if (assigned.Contains(schemaFile)) continue;

        CreateGroup(schemaFile, placement);
      }
    }

    /// <summary>
    /// The new group is enabled, design-only, named and described from its rule, added to the live
    /// list and saved at once.
    /// </summary>
    private IOutlookGroup CreateGroup(String schemaFile, OutlookManualFlags placement)
    {
      var rule = new OutlookRule();
      rule.Schema = schemaFile;

      var group = new OutlookGroup();
      group.IsEnabled = true;
      group.ManualFlags |= placement | OutlookManualFlags.DESIGNONLY;
      group.Rules.Add(rule);
      group.Name = rule.Name;
      group.Description = rule.Description;
      GetActionManager().GetGroups().Add(group);
      GetActionManager().SaveGroup(group, GetGroupsFilePath());

      return group;
    }

    /// <summary>
    /// A Compatible result of 0 is accepted; any other result asks the user, opens the update page
    /// on Yes, and returns false either way.
    /// </summary>
    private Boolean IsRuleCompatible(IOutlookRule rule)
    {
      if (Utilities.Compatible(rule.Version) == 0)
        return true;

      var answer = MessageBox.Show(Messages.IncompatibleVersionText(), Globals.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
      if (answer == DialogResult.Yes)
        Utilities.OpenUrl("https://www.product.example/update?source=" + WebSource.SchemaUpdate);

      return false;
    }

    private IOutlookGroup FindGroup(Guid groupId, IOutlookGroupList groups)
    {
      return (groups == null)
        ? null
        : groups.FirstOrDefault(group => group.Id == groupId);
    }

    /// <summary>
    /// Returns null instead of an empty list when there is no data or no id matches, which is why
    /// AutoRunGroups checks for null.
    /// </summary>
    private List<IOutlookGroup> FindGroups(Byte[] data, IOutlookGroupList groups)
    {
      List<IOutlookGroup> result = null;
      if (data != null)
        foreach (var groupId in OutlookUtils.BytesToGuids(data))
        {
          var group = FindGroup(groupId, groups);
          if (group == null) continue;

          if (result == null)
            result = new List<IOutlookGroup>();

          result.Add(group);
        }

      return result;
    }

    /// <summary>
    /// The field is cleared before anything else so ActivateQuickLaunch stops reporting an open
    /// form. A context that came back is destroyed unless it is restartable, in which case it
    /// restarts; one that did not come back is not touched here.
    /// </summary>
    private void OnQuickLaunchClosed(Object sender, FormClosedEventArgs args)
    {
      if (quickLaunchForm != null)
      {
        var context = quickLaunchForm.GetContext();
        quickLaunchForm = null;

        if (context.IsBack)
        {
          if ((context.ManualFlags & OutlookManualFlags.RESTARTABLE) == 0)
          {
            context.Destroy();
            return;
          }

          context.Restart();
        }
      }
    }

    /// <summary>
    /// Restores and raises the open form; true tells the caller to skip its own dialog.
    /// </summary>
    private Boolean ActivateQuickLaunch()
    {
      if (quickLaunchForm == null)
        return false;

      quickLaunchForm.WindowState = FormWindowState.Normal;
      quickLaunchForm.BringToFront();

      return true;
    }

    /// <summary>
    /// The log file name is fixed; folder, mode and size come from the current settings.
    /// </summary>
    private void OpenTracer()
    {
      Tracer.Open(Settings.LogFolder, "RI.Log", Settings.LogMode, Settings.LogSize);
    }
  }
}
