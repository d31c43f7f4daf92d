/*
 * Runs one Outlook rule group on a separate STA worker thread while this form shows its progress,
 * then either closes or stays open with the result. ShowFor creates the thread, fills the
 * execution context with the parent window and flags, and shows the form modally or modelessly;
 * OnLoad places the form and starts the thread, so ShowFor must come first. The worker builds a
 * MAPI logon and an executor whose callbacks are this form's CreateProgress, IsCancelled and
 * WriteInfo, runs the address or folder group, releases the loaders and the logon, and queues
 * ProcessClose back onto the UI thread with BeginInvoke. The bool flags are shared between the two
 * threads: the UI sets _cancelPending and _safeClose for the executor to poll, and the worker sets
 * _finished and _isClosed to end the UI's waits.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Component.Outlook.Controls.WinForms.Properties;
using TordeLor.Component.Outlook.Native;
using TordeLor.Controls.WinForms;
using TordeLor.Engine.Component.Outlook;

[SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters")]
internal sealed partial class ExecutionDialog : Form
{
    private IContainer components;
    private ProgressControl progressControl;
    private Button buttonCancel;
    private CheckBox checkBoxExit;
    private Button buttonBack;

    private readonly OutlookSetupComponent _component;
    private readonly OutlookExecutionContext _executionContext;
    private Thread _thread;

    /// <summary>
    /// Becomes true once the height differs from _height outside the form's own resizing; from then
    /// on ResizeHeight leaves the height alone.
    /// </summary>
    private bool _sizeChanged;
    private bool _threadFailed;
    private bool _finished;
    private bool _hide;
    private bool _cancelPending;
    private bool _safeClose;
    private bool _isClosed;
    private int _height;

    public ExecutionDialog(OutlookSetupComponent component, OutlookExecutionContext executionContext)
    {
        // Sets the UI culture before InitializeComponent, because ApplyResources picks localized
        // resources by the current UI culture.
        OutlookDisplayHelper.ApplyCulture(this, null);

        this.InitializeComponent();

        this.Icon = Images.IconMain;
        this.SizeChanged += this.SizeChangedHandler;

        this.buttonCancel.Image = Images.ImageStop16;

        this.Text = Globals.ProductName;

        _component = component;
        _executionContext = executionContext;
        // Only buttonBackClick sets this to true, so after the dialog closes the caller can read
        // it to tell Back apart from other ways of closing.
        _executionContext.IsBack = false;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            using (this.components)
            {
            }
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecutionDialog));

        this.buttonCancel = new System.Windows.Forms.Button();
        this.progressControl = new TordeLor.Controls.WinForms.ProgressControl();
        this.checkBoxExit = new System.Windows.Forms.CheckBox();
        this.buttonBack = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // buttonCancel
        // 
        resources.ApplyResources(this.buttonCancel, "buttonCancel");
        this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonCancel.Name = "buttonCancel";
        this.buttonCancel.UseVisualStyleBackColor = true;
        this.buttonCancel.Click += buttonCancelClick;
        // 
        // progressControl
        // 
        resources.ApplyResources(this.progressControl, "progressControl");
        this.progressControl.Name = "progressControl";
        this.progressControl.SuggestResize += this.ResizeHeight;
        // 
        // checkBoxExit
        // 
        resources.ApplyResources(this.checkBoxExit, "checkBoxExit");
        this.checkBoxExit.Name = "checkBoxExit";
        this.checkBoxExit.UseVisualStyleBackColor = true;
        // 
        // buttonBack
        // 
        resources.ApplyResources(this.buttonBack, "buttonBack");
        this.buttonBack.Name = "buttonBack";
        this.buttonBack.UseVisualStyleBackColor = true;
        this.buttonBack.Click += new System.EventHandler(this.buttonBackClick);
        // 
        // ExecutionDialog
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.buttonCancel;
        this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.None;
        this.Controls.Add(this.progressControl);
        this.Controls.Add(this.checkBoxExit);
        this.Controls.Add(this.buttonBack);
        this.Controls.Add(this.buttonCancel);
        this.Name = "ProgressForm";
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public OutlookExecutionContext GetExecutionContext()
    {
        return _executionContext;
    }

    [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
    public bool ShowFor(OutlookManualFlags manualFlags, IntPtr parentHwnd)
    {
        if (_component == null || _executionContext == null)
            throw new Exception(Resources.E_ComponentNotSet);

        this.progressControl.Initialize(false);
        
        // SetApartmentState must run before Start; the thread is started later, in OnLoad.
        _thread = new Thread(this.Execute);
        _thread.SetApartmentState(ApartmentState.STA);

        this.Text = Globals.ProductName + ": " + _executionContext.Group.Name;
        _executionContext.ParentWindow = parentHwnd;
        _executionContext.ManualFlags = manualFlags;

        // Back is offered only when shown modally and the rule has a layout; ShowDialog blocks
        // until the form closes, whereas Show returns at once, and ShowFor returns true either
        // way.
        if ((manualFlags & OutlookManualFlags.ModalDialog) != OutlookManualFlags.None)
        {
            if (_executionContext.Rule.HasLayout)
                buttonBack.Visible = true;

            this.ShowDialog(new OwnerWindow(parentHwnd));
        }
        else
        {
            // No owner when the host gives no window (Mono finds no control behind a null handle).
            this.Show(parentHwnd == IntPtr.Zero ? null : new OwnerWindow(parentHwnd));
        }

        return true;
    }

    public IProgressControl CreateProgress(ProgressControlInfo progressControlInfo)
    {
        return this.progressControl.CreateProgress(progressControlInfo);
    }

    /// <summary>
    /// Called by the executor from the worker thread; reads flags that the UI thread sets.
    /// </summary>
    public bool IsCancelled()
    {
        return _cancelPending || _safeClose;
    }

    public void WriteInfo(string line, string arguments)
    {
        this.progressControl.WriteInfo(line, arguments);
    }

    /// <summary>
    /// Setting _safeClose both reports cancellation and makes ProcessClose close the form. It then
    /// pumps messages up to 50 times with 100 ms sleeps, about 5 seconds, so a queued ProcessClose
    /// can run; if the worker has not set _isClosed by then, the thread is aborted.
    /// </summary>
    public void WaitForWorker()
    {
        _safeClose = true;

        for (int repeats = 0; !_isClosed && repeats < 50; repeats++)
        {
            Application.DoEvents();
            Thread.Sleep(100);
        }

        if (!_isClosed && _thread != null)
        {
            _thread.Abort();
            _thread = null;
        }
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        // The handler is detached so that centering and recording the height do not set
        // _sizeChanged.
        this.SizeChanged -= this.SizeChangedHandler;
        var rect = OutlookDisplayHelper.CenterFormOnScreen(this, _executionContext.ParentWindow);
        var location = this.Location;
        // X stays centered, and Y becomes one sixth of the working-area height, counted from zero
        // rather than from the area's top: a 1080-pixel area gives Y = 180.
        this.Location = new Point(location.X, rect.Height / 6);
        _height = this.Height;
        this.SizeChanged += this.SizeChangedHandler;

        // Started only after load, when the window handle exists that the worker's BeginInvoke
        // calls need.
        _thread.Start();
    }

    protected override void OnClosed(EventArgs e)
    {
        _component.QuickTexts.SetLeftCoordinate(this.Left);
        _component.QuickTexts.SetTopCoordinate(this.Top);

        if (_thread != null)
        {
            // Requests cancellation and pumps messages without sleeping until
            // UninitializeOutlookLogon sets _finished.
            _cancelPending = true;

            while (!_finished)
                Application.DoEvents();

            _thread = null;
        }

        _isClosed = true;
        base.OnClosed(e);
    }

    private void Execute()
    {
        var state = new RunState();
        state.Owner = this;
        state.Error = null;
        IOutlookLogon logon = null;
        OutlookExecutor executor = null;
        // Saved so that the finally block can undo the temporary switch to Debug level.
        var debugLevel = DebugWriter.Level;

        OutlookDisplayHelper.ApplyCulture(this, null);

        try
        {
            logon = this.GetOutlookLogon(out executor);

            if (_executionContext.IsDebugEnabled)
                DebugWriter.Level = LoggingLevel.Debug;

            if (_executionContext.Rule.IteratedType == OutlookItemType.Address)
                executor.ExecuteAddressGroup(_component.GetAddressLoader(), _executionContext);
            else
                executor.ExecuteFolderGroup(_component.GetFolderLoader(), _executionContext);

            // This close runs only on success; the Close(true, true) below runs in every case.
            _component.GetAddressLoader().Close(true, false);
        }
        catch (Exception ex)
        {
            _threadFailed = true;
            state.Error = ex;
        }
        finally
        {
            if (debugLevel != DebugWriter.Level)
                DebugWriter.Level = debugLevel;
        }

        // Queues NotifyCompleted on the UI thread and returns at once, so cleanup goes on here in
        // parallel.
        this.BeginInvoke(new TordeLor.Common.Action(state.NotifyCompleted));

        // An error in cleanup replaces any earlier error in state.Error, and that error is what
        // goes to UninitializeOutlookLogon.
        try
        {
            _component.GetAddressLoader().Close(true, true);
            _component.GetItemLoader().Close();
            _component.GetItemLoader().RemoveInternalItem(null);
            this.ClearExternals(executor);
        }
        catch (Exception ex)
        {
            _threadFailed = true;
            state.Error = ex;
        }

        this.UninitializeOutlookLogon(logon, state.Error);
    }

    /// <summary>
    /// Handles the progress control's SuggestResize: height 300 with val 40 becomes 340, and
    /// _height is updated so that SizeChangedHandler sees no change made by the user.
    /// </summary>
    private void ResizeHeight(int val)
    {
        if (_sizeChanged)
            return;

        this.SizeChanged -= this.SizeChangedHandler;
        Height += val;
        _height = Height;
        this.SizeChanged += this.SizeChangedHandler;
    }

    private IOutlookLogon GetOutlookLogon(out OutlookExecutor executor)
    {
        Thread.CurrentThread.CurrentUICulture = OutlookSetupComponent.GetUiCulture();

        var logon = OutlookUtils.CreateLogon();
        logon.InitializeMAPI();

        executor = new OutlookExecutor();
        // The callbacks send the executor's progress, cancellation checks and info lines to this
        // form, and they are called on the worker thread.
        executor.Initialize(_component.Logon, this.CreateProgress, this.IsCancelled, this.WriteInfo);
        return logon;
    }

    [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
    private void UninitializeOutlookLogon(IOutlookLogon logon, Exception exception)
    {
        if (_component.Logon != null)
            _component.Logon.RefreshRemoteHeaders();

        if (logon != null)
            logon.UninitializeMAPI();

        // _finished releases the wait in OnClosed before ProcessClose is queued; _isClosed, set
        // last, ends the polling in WaitForWorker.
        _finished = true;

        this.BeginInvoke(new TordeLor.Common.Action(this.ProcessClose));

        Tracer.Flush();

        _isClosed = true;
    }

    /// <summary>
    /// Runs on the UI thread. After a successful run it closes if the exit box is ticked or
    /// WaitForWorker asked for it; otherwise, including after a failure, it sets _hide so Cancel
    /// closes the form, relabels Cancel, enables Back and hides the check box.
    /// </summary>
    private void ProcessClose()
    {
        if (!_threadFailed)
        {
            if (checkBoxExit.Checked || _safeClose)
            {
                Visible = false;
                this.Close();
                return; 
            }
        }

        _hide = true;
        buttonCancel.Text = Resources2.TextResource28;
        buttonCancel.Image = null;
        buttonBack.Enabled = true;
        checkBoxExit.Visible = false;
    }

    private void ClearExternals(OutlookExecutor executor)
    {
        if (_executionContext.Group != null)
        {
            foreach (IOutlookRule rule in _executionContext.Group.Rules)
            {
                executor.ClearExternals(rule.Schema);
            }
        }
    }

    private void SizeChangedHandler(object sender, EventArgs e)
    {
        if (this.Height != _height)
            _sizeChanged = true;
    }

    /// <summary>
    /// Before the run ends this only requests cancellation, which the executor polls through
    /// IsCancelled; once ProcessClose has set _hide, it closes the form.
    /// </summary>
    private void buttonCancelClick(object sender, EventArgs e)
    {
        _cancelPending = true;

        if (_hide)
            this.Close();
    }

    private void buttonBackClick(object sender, EventArgs e)
    {
        _executionContext.IsBack = true;

        this.Close();
    }

    private sealed partial class RunState
    {
        /// <summary>
        /// Carries the worker's last error and the owning form into NotifyCompleted.
        /// </summary>
        public Exception Error;
        public ExecutionDialog Owner;
    }
}
