using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TordeLor.Component.Outlook.Controls.WinForms;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;
using Xunit;
using static TordeLor.Tests.Addin.Addin;
using static TordeLor.Tests.Addin.Auto;

namespace TordeLor.Tests.Addin
{
	/// <summary>
	/// The add-in's quick texts and automatic runs through the host example on the MAPI
	/// stand-in's fixture.
	/// </summary>
	public class AutoTests
	{
		[Fact]
		public void TwoQuickTextsWithHotkeysAreThereWhenReopenedEachWithItsOwnId()
		{
			string settings = NewSettings();
			Func<string, Keys, Func<bool>> add = (name, key) => () =>
			{
				Form form = Dialog("QuickTextForm");
				if (form == null)
					return false;
				Field<ToolStripButton>(form, "newButton").PerformClick();
				Field<TextBox>(form, "itemNameTextBox").Text = name;
				Field<TextBox>(form, "textTextBox").Text = name + " text";
				var hotkey = Field<HotkeyControl>(form, "hotkeyControl");
				hotkey.HotkeyModifiers = Keys.Control | Keys.Alt;
				hotkey.Hotkey = key;
				return true;
			};
			try
			{
				string chosen = Run(settings, new[] { "EditQuickText" }, add("Greeting", Keys.G), add("Thanks", Keys.T),
					() => Click("QuickTextForm", "okButton", form => Field<Button>(form, "saveButton").PerformClick()));

				List<IOutlookQuickTextItem> items = null;
				Assert.Equal(Guid.Empty.ToString(), Run(settings, new[] { "EditQuickText" },
					() => Click("QuickTextForm", "exitButton", form =>
						items = Field<DataGridView>(form, "itemsDataGridView").Rows.Cast<DataGridViewRow>().Select(r => (IOutlookQuickTextItem)r.Tag).ToList())));

				Assert.Equal(new[] { "Greeting|Greeting text|71|393216", "Thanks|Thanks text|84|393216" },
					items.Select(i => string.Join("|", i.Name, i.Text, i.HotKey, i.HotKeyModifier)));
				Assert.Equal(2, items.Select(i => i.Id).Where(id => id != Guid.Empty).Distinct().Count());
				Assert.Equal(items[1].Id.ToString(), chosen);
			}
			finally
			{
				DeleteSettings(settings);
			}
		}

		/// <summary>
		/// Outlook tells of a new message in the Inbox (a group with an incoming-mail trigger runs on
		/// it, not on the other messages), and of one in Apollo after it renamed the folder to Later,
		/// which a group with a new-message trigger names: only once the storage event reloaded the
		/// folders does that group run.
		/// </summary>
		[Fact]
		public unsafe void GroupsOfNewMailTriggersRunOnTheReportedMessageAndAStorageEventReloadsTheirFolders()
		{
			string settings = NewSettings();
			var (incoming, incomingId) = Schema("Incoming");
			var (later, laterId) = Schema("Later");
			byte[] store, inbox, projects, apollo, status, kickOff;
			using (OutlookLogon logon = Logon())
			{
				Group(settings, logon, "Incoming", incoming, @"\Inbox", OutlookTrigger.Create(logon, OutlookTriggerType.IncomingMessage));
				Group(settings, logon, "Later", later, @"\Inbox\Projects\Later", OutlookTrigger.Create(logon, OutlookTriggerType.MessageCreated));
				IOutlookFolderInfo folder = Folder(logon, "Inbox");
				inbox = folder.EntryId;
				store = logon.FolderLoader.GetStorageFromId(folder.Store).EntryId;
				status = logon.ItemLoader.GetItems(null, folder).Single(i => Subject(i) == "Status report").EntryId;
				projects = Folder(logon, "Inbox", "Projects").EntryId;
				apollo = Folder(logon, "Inbox", "Projects", "Apollo").EntryId;
				kickOff = logon.ItemLoader.GetItems(null, Folder(logon, "Inbox", "Projects", "Apollo")).Single().EntryId;
			}
			byte[] none = Guid.Empty.ToByteArray();
			Dictionary<string, List<string>> categories = null;
			try
			{
				Run(settings, 30, new[] { "EditOptions" },
					() =>
					{
						IOutlookNativeSetup setup = Setup();
						if (setup == null)
							return false;
						setup.AutoRunGroups(inbox, status, none, null, OutlookMessageAction.IncomingMessage);

						// Outlook renames Apollo to Later and tells of it after a message arrived there.
						IMAPISession* session;
						IMAPIFolder* parent;
						uint type;
						Assert.True(Mapi32.MAPILogonEx(0, "Outlook", null, MapiCodes.MAPI_UNICODE, &session) >= 0);
						session->OpenEntry(projects, 0, &type, (IUnknown**)&parent);
						Assert.Equal(0, parent->CopyFolder(apollo, parent, "Later", 1));
						parent->Release();
						session->Release();
						setup.AutoRunGroups(apollo, kickOff, none, null, OutlookMessageAction.UnknownMessage);
						byte[] ids = new[] { apollo, projects, new byte[0], projects }.SelectMany(id => BitConverter.GetBytes(id.Length).Concat(id)).ToArray();
						setup.OnStorageEvent(store, ids, apollo, OutlookStorageEvent.FolderMoved);
						setup.AutoRunGroups(apollo, kickOff, none, null, OutlookMessageAction.UnknownMessage);
						return true;
					},
					() =>
					{
						if (Runs(laterId) == 0)
							return false;
						using (OutlookLogon logon = Logon())
							categories = new[] { Folder(logon, "Inbox"), Folder(logon, "Inbox", "Projects", "Later") }
								.SelectMany(f => logon.ItemLoader.GetItems(null, f)).ToDictionary(Subject, i => i.Categories ?? new List<string>());
						return Click("OptionsForm", "closeButton");
					});

				Assert.Equal(1, Runs(incomingId));
				Assert.Equal(1, Runs(laterId));
				Assert.Equal(new[] { "Incoming" }, categories["Status report"]);
				Assert.Empty(categories["Lunch on Friday?"]);
				Assert.Equal(new[] { "Later" }, categories["Apollo kick-off"]);
			}
			finally
			{
				DeleteSettings(settings);
			}
		}

		/// <summary>
		/// A group scheduled from a time of day (polling in seconds) runs once that time has come and
		/// again after its poll period; a group whose schedule waits a minute (the delay's unit) runs
		/// once, after it.
		/// </summary>
		[Fact]
		public void AScheduledGroupRunsWhenItsTimeComesAndADelayedOneAfterItsDelay()
		{
			string settings = NewSettings();
			var (scheduled, scheduledId) = Schema("Scheduled");
			var (delayed, delayedId) = Schema("Delayed");
			const OutlookSchedulerFlags everyDay = (OutlookSchedulerFlags)127;
			DateTime start = DateTime.Now;
			using (OutlookLogon logon = Logon())
			{
				Group(settings, logon, "Scheduled", scheduled, @"\Inbox\Projects\Apollo", new TriggerScheduler(logon)
				{
					Flags = everyDay | OutlookSchedulerFlags.DateFrom | OutlookSchedulerFlags.PeriodSeconds, DateFrom = start.AddSeconds(5), PollPeriod = 25
				});
				Group(settings, logon, "Delayed", delayed, @"\Inbox\Projects\Apollo", new TriggerScheduler(logon) { Flags = everyDay, IsDelayed = true, Delay = 1 });
			}
			TimeSpan first = TimeSpan.Zero, after = TimeSpan.Zero;
			try
			{
				Run(settings, 90, new[] { "EditOptions" },
					() =>
					{
						if (Runs(scheduledId) > 0 && first == TimeSpan.Zero)
							first = DateTime.Now - start;
						if (Runs(delayedId) == 0)
							return false;
						after = DateTime.Now - start;
						return Click("OptionsForm", "closeButton");
					});

				Assert.InRange(first.TotalSeconds, 5, 10);
				Assert.InRange(after.TotalSeconds, 60, 70);
				Assert.Equal(3, Runs(scheduledId));
				Assert.Equal(1, Runs(delayedId));
			}
			finally
			{
				DeleteSettings(settings);
			}
		}
	}
}
