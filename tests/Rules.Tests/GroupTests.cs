using System;
using System.IO;
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;
using Xunit;
using static TordeLor.Tests.Rules.Rules;

namespace TordeLor.Tests.Rules
{
	[Collection("MAPI")]
	public class GroupTests
	{
		[Fact]
		public void AGroupIsSavedToTheRegistryAndLoadedBackInAnotherDomain()
		{
			string key = Key();
			try
			{
				string saved;
				using (var logon = Logon())
				{
					var group = new OutlookGroup(logon, "Invoices") { Description = "Files invoices", ManualFlags = OutlookManualFlags.ShowOnToolbar | OutlookManualFlags.ModalDialog };
					OutlookRule mark = Rule(logon, Schema("Mark", "OutlookMessageObject", ConstNames.ExternalReceivedDate, ConstNames.ExternalReceivedDate, "Category"), 0);
					mark.Name = "Mark invoices";
					mark.IsIgnoreErrors = true;
					mark.LoggingLevel = LoggingLevel.Errors;
					mark.Folders = OutlookItemsConverter.CreateItemsFromStrings(logon, new[] { @"\Inbox\Projects", @"\Sent Items*" }, false);
					mark.Externals.Find(ConstNames.ExternalReceivedDate).Value = "2024-03-01";
					mark.Externals.Find("Category").Value = "Invoice [paid]";
					OutlookRule notify = Rule(logon, Schema("Notify", "OutlookAddressObject", null, "Text"), 1);
					notify.IsExpandGroups = true;
					notify.Emails = new IOutlookCheckEmail[] { new OutlookCheckEmail { Name = "Jane Smith", Type = "SMTP", Address = "jane.smith@example.com" } };
					notify.Externals.Find("Text").Value = "Paid: {Subject}";
					group.Rules.Add(mark);
					group.Rules.Add(notify);
					group.Triggers.Add(new TriggerScheduler(logon)
					{
						Name = "Weekdays", IsDelayed = true, Delay = 5, IsRandom = true, PollPeriod = 30,
						Flags = OutlookSchedulerFlags.Monday | OutlookSchedulerFlags.Friday | OutlookSchedulerFlags.PeriodMinutes | OutlookSchedulerFlags.DateFrom,
						DateFrom = new DateTime(2024, 3, 1, 8, 0, 0), DateTo = new DateTime(2024, 12, 31, 18, 0, 0)
					});
					group.Save(key);
					saved = Describe(group);
					Assert.Equal(saved, Describe(group.Clone()));
				}
				Assert.Contains("restrictions: DateFrom RelopGe 03/01/2024 00:00:00", saved);

				AppDomain domain = AppDomain.CreateDomain("Load", null, AppDomain.CurrentDomain.SetupInformation);
				try
				{
					domain.SetData("Key", key);
					domain.DoCallBack(LoadGroup);
					Assert.Equal(saved, (string)domain.GetData("Group"));
				}
				finally
				{
					AppDomain.Unload(domain);
				}
			}
			finally
			{
				DeleteKey(key);
			}
		}

		static void LoadGroup()
		{
			using (var logon = Logon())
			{
				var group = new OutlookGroup(logon);
				group.Load((string)AppDomain.CurrentDomain.GetData("Key"));
				AppDomain.CurrentDomain.SetData("Group", Describe(group));
			}
		}
	}
}
