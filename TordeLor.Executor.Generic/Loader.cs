/*
 * Loads the executor's data in the background and announces each finished area through the Loaded
 * event, ending with Area.None. Start uses a BackgroundWorker in GUI mode, whose progress reports
 * raise Loaded from ProgressChanged, or otherwise a plain thread that raises Loaded on itself.
 * Load reads Options, then loads components and libraries and collects their XML types into
 * Data.XmlTypes. When an order is given, it then loads Favorites, followed by Advanced and Basic
 * in the requested order, checking for a stop request between steps. The thread path passes no
 * order, so it loads only Options and types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Xml.Serialization;
using TordeLor.Common;
using TordeLor.Engine;


namespace TordeLor.Executor.Generic
{
    public static partial class Loader
    {
        // [Fields]
        private static BackgroundWorker _worker;
        private static Thread _thread;
        /// <summary>
        /// Signals a stop in thread mode; it is created on the first thread start and reset on
        /// later ones.
        /// </summary>
        private static ManualResetEvent _event;


        public static event Action<Data.Area> Loaded;


        private static bool IsStopRequested()
        {
            if (_thread != null)
            {
                // A zero timeout polls the event without blocking.
                return _event.WaitOne(0, false);
            }
            else if (_worker != null)
            {
                return _worker.CancellationPending;
            }
            return false;
        }

        private static void CancelAsyncOrStopThread(bool cancel)
        {
            if (_worker != null)
            {
                _worker.CancelAsync();
            }
            else if (_thread != null)
            {
                _event.Set();
            }
        }

        public static void Start(bool gui, bool advancedFirst)
        {
            if (gui)
            {
                _event = null;
                _thread = null;
                // The worker is reused across starts, so its handlers are attached only once;
                // RunWorkerAsync throws if it is still busy.
                if (_worker == null)
                {
                    _worker = new BackgroundWorker();
                    _worker.WorkerReportsProgress = true;
                    _worker.WorkerSupportsCancellation = true;

                    _worker.DoWork += new DoWorkEventHandler(DoWork);
                    _worker.ProgressChanged += new ProgressChangedEventHandler(ProgressChanged);
                    _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunWorkerCompleted);
                }
                _worker.RunWorkerAsync(advancedFirst);
            }
            else
            {
                _worker = null;
                if (_thread == null)
                {
                    _event = new ManualResetEvent(false);
                }
                else
                {
                    _event.Reset();
                }
                // A new Thread is created on each start because a finished Thread cannot be
                // restarted.
                _thread = new Thread(new ThreadStart(Run));
                _thread.Start();
            }
        }

        public static void Stop()
        {
            CancelAsyncOrStopThread(true);
        }


        private static bool Load(bool? advancedFirst)
        {
            // Area.Options:
            Data.Load(Data.Area.Options);
            OnLoaded(Data.Area.Options);
            if (IsStopRequested())
            {
                return false;
            }

            // Load ComponentInfo:
            ComponentInfo.Load();
            PropertyMetadata.Initialize(null);
            Function.Initialize(null);
            RootContext.Libraries.Load();

            // Set XmlTypes globally:
            LoadContext context = new LoadContext();
            context.FoundTypes = new List<Type>();
            // Only components with a non-empty XmlTypes array are scanned, and their types that
            // pass context.IsNewType are appended.
            foreach (ComponentInfo info in Array.FindAll(ComponentInfo.Loaded,
                delegate(ComponentInfo component)
                {
                    return component.XmlTypes != null && component.XmlTypes.Length > 0;
                }))
            {
                context.FoundTypes.AddRange(Array.FindAll(info.XmlTypes,
                    new Predicate<Type>(context.IsNewType)));
            }
            // Null when no types were found, which matches the default of DataObject's optional
            // parameter.
            Data.XmlTypes = (context.FoundTypes.Count > 0 ? context.FoundTypes.ToArray() : null);

            // Area.Favorites, Area.Advanced and Area.Basic:
            if (advancedFirst.HasValue)
            {
                Data.Load(Data.Area.Favorites);
                OnLoaded(Data.Area.Favorites);
                if (IsStopRequested())
                {
                    return false;
                }
                Data.Area firstAndLast, secondAndLast;
                // For example, advancedFirst true loads Advanced, then Basic; false loads Basic,
                // then Advanced.
                firstAndLast = (advancedFirst.Value ? Data.Area.Advanced : Data.Area.Basic);
                secondAndLast = (advancedFirst.Value ? Data.Area.Basic : Data.Area.Advanced);
                Data.Load(firstAndLast);
                OnLoaded(firstAndLast);
                if (IsStopRequested())
                {
                    return false;
                }
                Data.Load(secondAndLast);
                OnLoaded(secondAndLast);
            }
            return true;
        }

        private static void Run()
        {
            Utilities.SetUICulture();
            // The result is ignored, so Area.None is reported even after a stop.
            Load(null);
            OnLoaded(Data.Area.None);
        }

        private static void OnLoaded(Data.Area area)
        {
            // In thread mode handlers run directly on the loader thread. In worker mode they run
            // through ReportProgress and ProgressChanged, on the starting thread's synchronization
            // context when there is one.
            if (_thread != null)
            {
                if (Loaded != null)
                {
                    Loaded(area);
                }
            }
            else if (_worker != null)
            {
                _worker.ReportProgress(0, area);
            }
        }

        private static void DoWork(object sender, DoWorkEventArgs e)
        {
            TordeLor.Common.Utilities.SetUICulture();
            // The argument is the advancedFirst bool passed by Start, so worker mode always loads
            // every area unless stopped.
            if (!Load((bool)e.Argument))
            {
                e.Cancel = true;
            }
        }

        private static void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (Loaded != null)
            {
                Loaded((Data.Area)e.UserState);
            }
        }

        private static void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (Loaded != null)
            {
                // Area.None marks the end whether loading finished or was cancelled.
                Loaded(Data.Area.None);
            }
        }

        private sealed partial class LoadContext
        {
            /// <summary>
            /// Collects the XML types gathered across all loaded components.
            /// </summary>
            public List<Type> FoundTypes;
        }
    }
}
