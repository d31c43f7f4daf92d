/*
 * A background STA thread checks every 1.5 seconds for due scheduler triggers and hands each due
 * one to the ActionProcessor. LoadGroups rebuilds the trigger list, and the loop reads and edits
 * the same list, so both hold lockObj while doing so. Start blocks until the thread is running.
 * Dispose asks the loop to exit and waits for it, but only if the thread was started.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
	/// <summary>
	/// Watches the enabled groups' enabled scheduler triggers on a thread of its own and, as each
	/// comes due, queues its group on the action processor, which runs it; a trigger with a poll
	/// period comes due again after it, one without is done.
	/// </summary>
	internal sealed class TriggerRunner : IDisposable
	{
		public readonly AutoResetEvent Started;
		public readonly AutoResetEvent StopRequested;
		public readonly ManualResetEvent Stopped;
		private readonly Thread thread;
		private readonly object lockObj;
		private readonly List<PendingTrigger> schedulers;
		private readonly ActionProcessor processor;

		public TriggerRunner(ActionProcessor processor, int cultureId)
		{
			this.processor = processor;
			schedulers = new List<PendingTrigger>();
			Started = new AutoResetEvent(false);
			Stopped = new ManualResetEvent(false);
			StopRequested = new AutoResetEvent(false);
			lockObj = new object();
			thread = new Thread(Run);
			thread.CurrentUICulture = CultureInfo.GetCultureInfo(cultureId);
			thread.SetApartmentState(ApartmentState.STA);
		}

		public Thread GetWorkerThread()
		{
			return thread;
		}

		public void LoadGroups(OutlookGroupList groups)
		{
			lock (lockObj)
			{
				schedulers.Clear();

				foreach (IOutlookGroup group in groups)
				{
					foreach (IOutlookTrigger trigger in group.Triggers)
					{
						// Only scheduler triggers that are enabled and belong to an enabled group
						// are kept; the cast below depends on this Type check.
						if (trigger.Type != OutlookTriggerType.Scheduler || !group.IsEnabled || !trigger.IsEnabled)
							continue;

						schedulers.Add(new PendingTrigger(group, (TriggerScheduler)trigger, null, OutlookMessageAction.Scheduler));
					}
				}
			}
		}

		public void Run()
		{
			DebugWriter.WriteDebug(ResourceStrings.GetString(-2085456848));

			Started.Set();
			while (true)
			{
				// The wait doubles as the polling interval, so a due trigger fires up to 1.5
				// seconds late and a stop request ends the loop at once.
				if (StopRequested.WaitOne(1500))
					break;
				
				if (schedulers.Count > 0)
				{	
					lock(lockObj)
					{
						// One-shot triggers are collected here and removed after the loop, since
						// removing from a List during foreach throws.
						List<PendingTrigger> removeList = new List<PendingTrigger>();
						foreach (PendingTrigger info in schedulers)
						{
							if (!info.IsDue(DateTime.Now))
								continue;

							// A clone is queued while the entry itself stays here to be
							// rescheduled or removed.
							processor.Enqueue(info.Clone());

							if (info.GetPollPeriod() == 0)
							{
								removeList.Add(info);
							}
							else
							{
								// The next run is measured from now: with a poll period of 60, the
								// trigger comes due 60 seconds after this pass.
								info.SetNextRun(DateTime.Now.AddSeconds(info.GetPollPeriod()));
							}
						}

						foreach (PendingTrigger info in removeList)
						{
							schedulers.Remove(info);
						}
					}
				}
			}
			Stopped.Set();
		}

		public void Start()
		{
			GetWorkerThread().Start();
			Started.WaitOne();
		}

		public void Dispose()
		{
			StopRequested.Set();

			// A thread that never started never sets Stopped, so waiting on it would block
			// forever.
			if (thread.ThreadState != ThreadState.Unstarted)
				Stopped.WaitOne();
		}
	}
}
