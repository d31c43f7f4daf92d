/*
 * Runs one component executor at a time in the background and reports its end through a callback.
 * Initialize must be called first: in GUI mode it sets up a cancellable BackgroundWorker,
 * otherwise a plain Thread with pass-through set. Run opens the trace log, picks a component from
 * the first rule's schema, creates and initializes that component's executor, and then starts the
 * worker or the thread. Both paths end in RunWorkerCompleted, which closes the log, passes any
 * exception to the stopped callback and clears Current.
 */
using System;
using System.ComponentModel;
using System.Threading;
using TordeLor.Common;


namespace TordeLor.Executor.Generic
{
    public static class Executor
    {


        // [Fields]
        private static BackgroundWorker _worker;
        private static Thread _thread;
        /// <summary>
        /// Set in non-GUI mode and forwarded to the component executor's Initialize.
        /// </summary>
        private static bool _passThru;
        private static Action<Exception> _stopped;
        private static CancellationPendingHandler _cancellationPending;
        private static CreateProgressHandler _createProgress;
        private static WriteInfoHandler _writeInfo;
        /// <summary>
        /// Set by Run and cleared once a run completes.
        /// </summary>
        private static IComponentExecutor _component;


        // [Properties]
        public static IComponentExecutor Current
        {
            get
            {
                return _component;
            }
        }


        private static void SetCurrent(IComponentExecutor value)
        {
            _component = value;
        }

        public static bool IsRunning
        {
            get
            {
                // Initialize leaves only one of the worker and the thread non-null, so the worker
                // is checked first.
                if (_worker != null)
                {
                    return _worker.IsBusy;
                }
                else if (_thread != null)
                {
                    return _thread.IsAlive;
                }
                return false;
            }
        }


        // [Methods]
        public static void Initialize(Action<Exception> stopped, CancellationPendingHandler cancellationPending, CreateProgressHandler createProgress, WriteInfoHandler writeInfo, bool gui)
        {
            _stopped = stopped;
            _cancellationPending = cancellationPending;
            _createProgress = createProgress;
            _writeInfo = writeInfo;
            if (gui)
            {
                _thread = null;
                _worker = new BackgroundWorker();
                _worker.WorkerSupportsCancellation = true;
                _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunWorkerCompleted);
                _worker.DoWork += new DoWorkEventHandler(DoWork);
            }
            else
            {
                _passThru = true;
                _worker = null;
                // The thread is started later by Run. Because a Thread can be started only once,
                // Initialize must be called again before each non-GUI run.
                _thread = new Thread(new ThreadStart(Run));
            }
        }

        public static void Run(ExecutorRule[] rules, DataCollection properties, bool oneTimeLogging)
        {
            string path = Data.Options.LogFolder;
            string fileName = IntegrityGuard.ag(1694382753);
            // One-time logging overwrites the log; otherwise the configured log mode applies.
            Tracer.Mode mode = (oneTimeLogging ? Tracer.Mode.OverWrite : Data.Options.LogMode);
            bool logging = Tracer.Open(path, fileName, mode, Data.Options.LogSize);
            // An executor is created only when components are loaded; otherwise Current is
            // cleared.
            if (ComponentInfo.Loaded.Length > 0)
            {
                SetCurrent(FindComponent(rules).CreateExecutor());
                Current.NewLine = true;
                Current.Initialize(properties, rules, _createProgress, _cancellationPending, _writeInfo, _passThru);
            }
            else
            {
                SetCurrent(null);
            }
            // Started only after Current is set, so the background code sees the new executor.
            if (_worker != null)
            {
                _worker.RunWorkerAsync();
            }
            else
            {
                _thread.Start();
            }
        }

        /// <summary>
        /// The component of the first rule's schema: the one with an iterator of the schema's input
        /// type, else one its metadata lists among its components, else the first loaded.
        /// </summary>
        private static ComponentInfo FindComponent(ExecutorRule[] rules)
        {
            // Metadata is read only when a first rule exists and its schema file is on disk.
            DataCollection metadata = null;
            if (rules != null && rules.Length > 0 && System.IO.File.Exists(rules[0].Schema))
            {
                using (TordeLor.Common.Files.SchemaFile schema = TordeLor.Common.Files.SchemaFile.Open(rules[0].Schema))
                {
                    metadata = schema.ReadMetadata();
                }
            }
            if (metadata != null)
            {
                string input = metadata.Get<string>(TordeLor.Common.Files.SchemaFile.DataInput);
                string components = metadata.Get<string>(TordeLor.Common.Files.SchemaFile.DataComponents) ?? string.Empty;
                // The first match is by iterator type name, the fallback by ID in the
                // comma-separated list. Entries are not trimmed: "A,B" matches Id "B", but "A, B"
                // yields " B".
                ComponentInfo found = Array.Find(ComponentInfo.Loaded, info => input != null && Array.Exists(info.Iterators, type => type.Name == input))
                    ?? Array.Find(ComponentInfo.Loaded, info => Array.IndexOf(components.Split(','), info.Id) >= 0);
                if (found != null)
                {
                    return found;
                }
            }
            // Needs at least one loaded component; Run calls this only in that case.
            return ComponentInfo.Loaded[0];
        }

        public static void Stop()
        {
            // In thread mode Stop returns without doing anything.
            if (_thread != null)
            {
                return;
            }
            if (_worker != null && _worker.IsBusy)
            {
                // CancelAsync only sets the worker's CancellationPending flag; the run ends when
                // the running code returns.
                _worker.CancelAsync();
            }
        }


        /// <summary>
        /// Thread entry point matching DoWork. It catches the exception itself and builds the
        /// completion arguments by hand, so both modes reach the same completion handler; here that
        /// handler runs on the worker thread.
        /// </summary>
        private static void Run()
        {
            TordeLor.Common.Utilities.SetUICulture();
            Exception exception = null;
            try
            {
                Current.Run();
            }
            catch (Exception e)
            {
                exception = e;
            }
            RunWorkerCompleted(null, new RunWorkerCompletedEventArgs(null, exception, false));
        }

        private static void DoWork(object sender, DoWorkEventArgs e)
        {
            TordeLor.Common.Utilities.SetUICulture();
            // An exception thrown here is caught by BackgroundWorker and arrives as e.Error in
            // RunWorkerCompleted.
            Current.Run();
        }

        private static void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The log is closed before the callback is notified.
            Tracer.Close(false);

            if (_stopped != null)
            {
                _stopped(e.Error);
            }
            
            // Cleared after the callback, so the callback can still read Current.
            SetCurrent(null);
        }
    }
}
