using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;
using Xunit;
using static TordeLor.Tests.Rules.Rules;

namespace TordeLor.Tests.Rules
{
	[Collection("MAPI")]
	public class PlannerTests
	{
		/// <summary>
		/// Runs the group over the folders as the add-in does; gives the info written.
		/// </summary>
		static List<string> Run(IOutlookLogon logon, IOutlookGroup group, params string[] folders)
		{
			var info = new List<string>();
			var executor = new OutlookExecutor();
			executor.Initialize(logon, null, null, (text, separator) => info.Add(text));
			var context = new OutlookExecutionContext(logon, null, null);
			context.SetGroup(group);
			context.SetFolders(OutlookItemsConverter.CreateItemsFromStrings(logon, folders, false));
			executor.ExecuteFolderGroup(logon.FolderLoader, context);
			return info;
		}

		[Fact]
		public void ThePlannerSplitsAGroupsRulesOverTheFolders()
		{
			using (var logon = Logon())
			{
				var group = new OutlookGroup(logon, "Plan");
				OutlookRule mark = Rule(logon, Schema("Mark", "OutlookMessageObject", ConstNames.ExternalReceivedDate, ConstNames.ExternalReceivedDate), 1);
				mark.Externals.Find(ConstNames.ExternalReceivedDate).Value = "2024-02-01";
				group.Rules.Add(Rule(logon, Schema("After", null, null), 3));
				group.Rules.Add(mark);
				group.Rules.Add(Rule(logon, Schema("Count", "OutlookMessageObject", null), 2));
				group.Rules.Add(Rule(logon, Schema("Before", null, null), 0));
				string key = Key();
				try
				{
					// Loaded back, the rules stand in the order of their index.
					group.Save(key);
					group.Load(key);
				}
				finally
				{
					DeleteKey(key);
				}
				Assert.Equal(new[] { OutlookRuleType.Utility, OutlookRuleType.Rule, OutlookRuleType.Rule, OutlookRuleType.Utility }, group.Rules.Select(r => r.RuleType).ToArray());
				Assert.Equal(OutlookManualFlags.InboxOnReceived | OutlookManualFlags.PR_RULE_COMMENT_MOVE_FLAGS | OutlookManualFlags.NewOnReceived,
					Rule(logon, Schema("Lists", "distribution", null), 4).RulePlacement);

				// Utilities before and after; items received since the restriction's date, folder by
				// folder (shorter paths first), each by the rules in their order.
				Assert.Equal(new[] { "Before.rjs: Output",
					"Mark.rjs: Status report: Output", "Count.rjs: Status report: Output", "Mark.rjs: Lunch on Friday?: Output", "Count.rjs: Lunch on Friday?: Output",
					"Mark.rjs: Re: Status report: Output", "Count.rjs: Re: Status report: Output",
					"Mark.rjs: Apollo kick-off: Output", "Count.rjs: Apollo kick-off: Output",
					"After.rjs: Output" }, Run(logon, group, @"\Inbox*", @"\Sent Items"));
			}
		}

		[Fact]
		public void ARuleWhoseSchemaFileIsMissingIsReported()
		{
			string key = Key();
			try
			{
				using (var logon = Logon())
				{
					string before = Schema("Gone", null, null), mark = Schema("Kept", "OutlookMessageObject", null);
					var group = new OutlookGroup(logon, "Missing");
					group.Rules.Add(Rule(logon, before, 0));
					group.Rules.Add(Rule(logon, mark, 1));
					group.Save(key);
					File.Delete(before);

					var loaded = new OutlookGroup(logon);
					loaded.Load(key);
					Assert.Equal(new[] { "Gone", "Kept" }, loaded.Rules.Select(r => r.Name));
					var error = Assert.Throws<FileNotFoundException>(() => Run(logon, loaded, @"\Inbox"));
					Assert.Equal(before, error.FileName);
				}
			}
			finally
			{
				DeleteKey(key);
			}
		}
	}
}
