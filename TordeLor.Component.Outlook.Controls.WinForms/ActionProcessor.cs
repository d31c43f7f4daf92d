/*
 * A background worker owns a mail session on its own STA thread and handles queued actions one at
 * a time. RunLoop either replaces or reloads the group list held by the auto-loader, hands item
 * snapshots to ProcessItem, which matches the folder against incoming, outgoing or per-folder
 * groups and runs the matching groups on the item, or runs a scheduled group that the trigger
 * runner queued. PendingTrigger carries a group with its scheduler and works out when a trigger
 * first runs, how often it polls and whether it is due. Start blocks until the session is ready,
 * and Dispose blocks until the thread has finished.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;

internal sealed class PendingTrigger : MessageActionState
{
    /// <summary>
    /// Bit flags in scheduler.Flags that say which unit PollPeriod is in; the constructor tests
    /// them in this order, so seconds wins if several are set.
    /// </summary>
    private const int PollPeriodInSeconds = 512;
    private const int PollPeriodInMinutes = 1024;
    private const int PollPeriodInHours = 2048;

    private DateTime? nextRun;
    private int pollPeriod;
    private IOutlookGroup group;
    private TriggerScheduler scheduler;

    public PendingTrigger(IOutlookGroup group, TriggerScheduler scheduler, object payload = null, OutlookMessageAction action = default(OutlookMessageAction))
        : base(action, payload)
    {
        SetGroup(group);
        SetScheduler(scheduler);

        if (scheduler.IsDelayed)
        {
            int delay = scheduler.Delay;

            // With IsRandom, Next picks a whole number from 0 up to one less than Delay, so Delay
            // 30 gives a first run 0 to 29 minutes from now, and Delay 0 gives 0.
            if (scheduler.IsRandom)
            {
                Random random = new Random(DateTime.Now.Second);
                delay = random.Next(delay);
            }

            SetNextRun(DateTime.Now.AddMinutes(delay));
        }
        else
        {
            SetNextRun(DateTime.Now);
        }

        // pollPeriod is stored in seconds: PollPeriod 5 with the minutes flag becomes 300, and
        // with the hours flag 18000. If none of the three flags is set, pollPeriod keeps its
        // default of 0.
        if (((int)scheduler.Flags & PollPeriodInSeconds) == PollPeriodInSeconds)
        {
            SetPollPeriod(scheduler.PollPeriod);
            return;
        }

        if (((int)scheduler.Flags & PollPeriodInMinutes) == PollPeriodInMinutes)
        {
            SetPollPeriod(scheduler.PollPeriod * 60);
            return;
        }

        if (((int)scheduler.Flags & PollPeriodInHours) == PollPeriodInHours)
        {
            SetPollPeriod(scheduler.PollPeriod * 60 * 60);
        }
    }

    public DateTime? GetNextRun()
    {
        return this.nextRun;
    }

    public void SetNextRun(DateTime? value)
    {
        this.nextRun = value;
    }

    public int GetPollPeriod()
    {
        return this.pollPeriod;
    }

    public void SetPollPeriod(int value)
    {
        this.pollPeriod = value;
    }

    public IOutlookGroup GetGroup()
    {
        return this.group;
    }

    private void SetGroup(IOutlookGroup value)
    {
        this.group = value;
    }

    public TriggerScheduler GetScheduler()
    {
        return this.scheduler;
    }

    private void SetScheduler(TriggerScheduler value)
    {
        this.scheduler = value;
    }

    /// <summary>
    /// Due once its next run has come, on a day the scheduler names, between its start and end
    /// times of day when the DateFrom and DateTo flags are set.
    /// </summary>
    public bool IsDue(DateTime now)
    {
        OutlookSchedulerFlags flags = GetScheduler().Flags;

        if (now < this.nextRun || ((int)flags & (1 << (int)now.DayOfWeek)) == 0)
            return false;

        if ((flags & OutlookSchedulerFlags.DateFrom) != 0 && now.TimeOfDay < GetScheduler().DateFrom.TimeOfDay)
            return false;

        return (flags & OutlookSchedulerFlags.DateTo) == 0 || now.TimeOfDay <= GetScheduler().DateTo.TimeOfDay;
    }

    /// <summary>
    /// Builds a new group with the same logon, name, id, enabled state and rules, and clones the
    /// scheduler. The copy goes back through the constructor, so its next run and poll period are
    /// computed afresh from the current time rather than copied, and a random delay is drawn again.
    /// </summary>
    public override MessageActionState Clone()
    {
        OutlookGroup groupCopy = new OutlookGroup(GetGroup().Logon, GetGroup().Name);
        groupCopy.Id = GetGroup().Id;
        groupCopy.IsEnabled = GetGroup().IsEnabled;

        foreach (IOutlookRule rule in GetGroup().Rules)
        {
            groupCopy.Rules.Add(rule);
        }

        TriggerScheduler schedulerCopy = (TriggerScheduler)GetScheduler().Clone();

        return new PendingTrigger(groupCopy, schedulerCopy, Payload, MessageAction);
    }
}

/// <summary>
/// Wraps a raw window handle so it can be passed where Windows Forms expects an IWin32Window, such
/// as the owner of a dialog.
/// </summary>
internal sealed class OwnerWindow : IWin32Window
{
    private IntPtr handle;

    public OwnerWindow(IntPtr handle)
    {
        this.handle = handle;
    }

    public IntPtr Handle
    {
        get { return this.handle; }
    }
}

/// <summary>
/// Holds the session objects used by the worker: logon, loaders, executor and auto-loader. They
/// stay null until InitializeSession runs, so SetGroupList, Refresh and ProcessItem must come after
/// it.
/// </summary>
internal class OutlookSessionBase : IDisposable
{
    private IOutlookGroupList groupList;
    private IOutlookLogon logon;
    private IOutlookFolderLoader folderLoader;
    private IOutlookItemLoader itemLoader;
    private IOutlookSetup setup;
    private OutlookExecutor executor;
    private GroupAutoLoader autoLoader;

    public OutlookSessionBase(IOutlookSetup setup)
    {
        SetSetup(setup);
    }

    protected IOutlookLogon GetLogon()
    {
        return this.logon;
    }

    private void SetLogon(IOutlookLogon value)
    {
        this.logon = value;
    }

    protected IOutlookFolderLoader GetFolderLoader()
    {
        return this.folderLoader;
    }

    private void SetFolderLoader(IOutlookFolderLoader value)
    {
        this.folderLoader = value;
    }

    protected IOutlookItemLoader GetItemLoader()
    {
        return this.itemLoader;
    }

    private void SetItemLoader(IOutlookItemLoader value)
    {
        this.itemLoader = value;
    }

    protected IOutlookSetup GetSetup()
    {
        return this.setup;
    }

    private void SetSetup(IOutlookSetup value)
    {
        this.setup = value;
    }

    protected OutlookExecutor GetExecutor()
    {
        return this.executor;
    }

    private void SetExecutor(OutlookExecutor value)
    {
        this.executor = value;
    }

    protected GroupAutoLoader GetAutoLoader()
    {
        return this.autoLoader;
    }

    private void SetAutoLoader(GroupAutoLoader value)
    {
        this.autoLoader = value;
    }

    /// <summary>
    /// Remembers the list so Refresh can reload the same one later, and has the auto-loader reload
    /// from it now.
    /// </summary>
    public void SetGroupList(IOutlookGroupList value)
    {
        ResetState();
        this.groupList = value;
        GetAutoLoader().Reload(value);
    }

    public void Refresh()
    {
        GetAutoLoader().Reload(this.groupList);
    }

    public virtual void Dispose()
    {
        ResetState();
        this.groupList = null;
        SetFolderLoader(null);
        SetItemLoader(null);

        if (GetLogon() != null)
        {
            ((IDisposable)GetLogon()).Dispose();
            SetLogon(null);
        }

        OutlookExecutor.Logon = null;
    }

    protected void ResetState()
    {
    }

    protected void InitializeSession(bool automaticMode)
    {
        // A logon already attached to the current thread is reused; only when none is found is a
        // new one created and initialized from the setup.
        SetLogon(OutlookExecutor.GetThreadProperty<IOutlookLogon>(typeof(IOutlookLogon)));

        if (GetLogon() == null)
        {
            SetLogon(OutlookUtils.CreateLogon());
            GetLogon().Initialize(GetSetup().Logon);
        }

        SetItemLoader(GetLogon().ItemLoader);
        SetFolderLoader(GetLogon().FolderLoader);
        GetFolderLoader().GetAllStorages(true);

        SetExecutor(new OutlookExecutor());
        GetExecutor().Initialize(GetLogon(), null, null, null);
        GetExecutor().IsAutomaticMode = automaticMode;

        SetAutoLoader(new GroupAutoLoader(GetLogon().FolderLoader));
    }

    protected void ProcessItem(MessageActionState state, OutlookMessageAction action)
    {
        try
        {
            try
            {
                // The state must be a StateSnapshot whose first block identifies a folder and
                // whose second block identifies an item; any other state type throws
                // InvalidCastException, which the catch below logs. Only mail folders (folders
                // of messages) are matched.
                StateSnapshot snapshot = (StateSnapshot)state;
                IOutlookFolderInfo folder = GetFolderLoader().CreateFolderInfo(snapshot.GetFolderId());

                if (folder != null && folder.ItemType == OutlookItemType.Message)
                {
                    List<IOutlookQueueItem> items = null;

                    // The folder type picks the list to match against: Inbox uses incoming items,
                    // Outbox and Sent Items use outgoing items, and any other folder uses its own
                    // groups; when that list is null the item is skipped.
                    if (folder.FolderType == OutlookFolderType.Inbox)
                    {
                        items = GetAutoLoader().IncomingItems;
                    }
                    else if (folder.FolderType == OutlookFolderType.Outbox || folder.FolderType == OutlookFolderType.SentItems)
                    {
                        items = GetAutoLoader().OutgoingItems;
                    }
                    else
                    {
                        items = GetAutoLoader().GetFolderGroups(folder);
                    }

                    if (items != null)
                    {
                        foreach (IOutlookQueueItem item in items)
                            RunGroup(item.Group, snapshot.GetFolderId(), snapshot.GetMessageId(), null);

                        Tracer.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                WriteError(ex);
            }
        }
        finally
        {
            // Runs on every path, including errors, so the item loader is closed and
            // RemoveInternalItem called before the next queued action is taken.
            GetItemLoader().Close();
            GetItemLoader().RemoveInternalItem(null);
        }
    }

    /// <summary>
    /// Runs the group of a trigger that came due over the folders its rules select.
    /// </summary>
    protected void ProcessScheduled(PendingTrigger trigger)
    {
        try
        {
            RunGroup(trigger.GetGroup(), null, null, null);
            Tracer.Flush();
        }
        catch (Exception ex)
        {
            WriteError(ex);
        }
        finally
        {
            GetItemLoader().Close();
        }
    }

    private static void WriteError(Exception ex)
    {
        TordeLor.Engine.ErrorObject.Exception errorObject = ex as TordeLor.Engine.ErrorObject.Exception;
        string text = errorObject != null ? errorObject.ToString() : Utilities.GetFullExceptionText(ex, true);
        Tracer.Write(text);
        Tracer.Flush();
    }

    /// <summary>
    /// Runs a group through the executor, on the message the host names in the folder it names
    /// (both null: over the folders the group's rules select).
    /// </summary>
    public void RunGroup(IOutlookGroup group, byte[] folderId, byte[] messageId, object nativeMessage)
    {
        OutlookExecutionContext context = new OutlookExecutionContext(GetLogon(), null, null);
        context.SetGroup(group);

        if (folderId != null)
            context.OverrideFolders(OutlookUtils.ConvertBytesToHexString(folderId));

        if (messageId != null)
            context.AddMessage(OutlookUtils.ConvertBytesToHexString(messageId));

        context.SetNativeMessage(nativeMessage);

        try
        {
            GetExecutor().ExecuteFolderGroup(GetFolderLoader(), context);
        }
        finally
        {
            context.Destroy();
        }
    }
}

/// <summary>
/// Other threads use Enqueue, Start and Dispose, while the session objects from the base class are
/// created and used on the worker thread inside RunLoop.
/// </summary>
internal sealed class ActionProcessor : OutlookSessionBase
{
    public readonly TordeLor.Common.SizedQueue<MessageActionState> MessageQueue;

    public readonly System.Threading.AutoResetEvent StartedEvent;

    public readonly System.Threading.AutoResetEvent StoppedEvent;

    private System.Threading.Thread workerThread;

    private readonly TordeLor.Component.Outlook.Controls.WinForms.TriggerRunner triggerRunner;

    /// <summary>
    /// Initializes a new instance of the <see cref="ActionProcessor"/> class.
    /// </summary>
    /// <param name="setup">The setup.</param>
    /// <param name="uiCultureLCID">The UI culture LCID.</param>
    public ActionProcessor(IOutlookSetup setup, int uiCultureLCID) : base(setup)
    {
        StartedEvent = new System.Threading.AutoResetEvent(false);
        StoppedEvent = new System.Threading.AutoResetEvent(false);
        // The queue is created with a size of 1024, and the worker thread is set to STA with the
        // requested UI culture; both must be done before Start starts the thread.
        MessageQueue = new TordeLor.Common.SizedQueue<MessageActionState>(1024);
        this.workerThread = new System.Threading.Thread(RunLoop);

        this.workerThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo(uiCultureLCID);
        this.workerThread.SetApartmentState(System.Threading.ApartmentState.STA);
        this.triggerRunner = new TordeLor.Component.Outlook.Controls.WinForms.TriggerRunner(this, uiCultureLCID);
    }

    public System.Threading.Thread GetWorkerThread()
    {
        return this.workerThread;
    }

    public void RunLoop()
    {
        DebugWriter.WriteDebug("ThreadProc() begin");

        InitializeSession(true);
        StartedEvent.Set();

        MessageActionState state = null;

        // Each state is handled to completion before the next is taken. The loop ends when Dequeue
        // returns false, after which the folder loader is destroyed, the static executor logon
        // cleared and StoppedEvent set.
        while (MessageQueue.Dequeue(out state))
        {
            switch (state.MessageAction)
            {
                // This action takes an OutlookGroupList from the payload and replaces the
                // session's group list and the trigger runner's schedules with it; a payload of
                // any other type throws InvalidCastException.
                case OutlookMessageAction.ReloadGroups:
                    DebugWriter.WriteDebug("ReloadGroupList");

                    SetGroupList((OutlookGroupList)state.Payload);
                    this.triggerRunner.LoadGroups((OutlookGroupList)state.Payload);

                    break;
                case OutlookMessageAction.ReloadFolders:
                    DebugWriter.WriteDebug("ReloadAutoLoader");
                    
                    Refresh();
                    
                    break;
                case OutlookMessageAction.IncomingMessage:
                    DebugWriter.WriteDebug("ProcessIncomingItem");

                    ProcessItem(state, OutlookMessageAction.IncomingMessage);

                    break;
                case OutlookMessageAction.OutgoingMessage:
                    DebugWriter.WriteDebug("ProcessOutgoingItem");

                    ProcessItem(state, OutlookMessageAction.OutgoingMessage);

                    break;
                case OutlookMessageAction.UnknownMessage:
                    DebugWriter.WriteDebug("ProcessGroupNew");

                    ProcessItem(state, OutlookMessageAction.UnknownMessage);

                    break;
                // A scheduled group that the trigger runner found due.
                case OutlookMessageAction.Scheduler:
                    DebugWriter.WriteDebug("ProcessScheduler");

                    ProcessScheduled((PendingTrigger)state);

                    break;
                // This action is taken off the queue and dropped without any work.
                case OutlookMessageAction.ReloadStorage:
                    break;
            }
        }

        if (GetLogon() != null &&
            GetLogon().FolderLoader != null)
        {
            DebugWriter.WriteDebug("DisconnectFolderLoader() begin");

            GetLogon().FolderLoader.Destroy();

            DebugWriter.WriteDebug("DisconnectFolderLoader() end");
        }

        OutlookExecutor.Logon = null;

        StoppedEvent.Set();
    }

    /// <param name="message">The messages.</param>
    public void Enqueue(MessageActionState message)
    {
        MessageQueue.Enqueue(message);
    }

    /// <summary>
    /// Blocks the caller until InitializeSession has finished on the worker thread and StartedEvent
    /// is set, then starts the trigger runner; call it only once, since a thread can be started
    /// only once.
    /// </summary>
    public void Start()
    {
        this.GetWorkerThread().Start();

        StartedEvent.WaitOne();

        this.triggerRunner.Start();
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public override void Dispose()
    {
        // The trigger runner stops queueing first. After closing the queue this waits on
        // StoppedEvent, which is set only at the end of RunLoop (when the worker was started), so
        // the base class disposes the logon only after the worker has destroyed the folder loader.
        this.triggerRunner.Dispose();
        MessageQueue.Close();
        
        if (this.GetWorkerThread().ThreadState != System.Threading.ThreadState.Unstarted)
            StoppedEvent.WaitOne();

        base.Dispose();
    }
}
