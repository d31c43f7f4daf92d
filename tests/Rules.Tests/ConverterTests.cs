using System.Linq;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;
using Xunit;
using static TordeLor.Tests.Rules.Rules;

namespace TordeLor.Tests.Rules
{
	[Collection("MAPI")]
	public class ConverterTests
	{
		[Fact]
		public void AFolderSelectionGoesToItsStringAndBackUnchanged()
		{
			string[] strings;
			string[] folders;
			using (var logon = Logon())
			{
				IOutlookFolderLoader loader = logon.FolderLoader;
				IOutlookFolderInfo odd = loader.GetFolderFromPath(new[] { "Personal Folders", "Inbox", @"Q|A {2024}\x" }, null, true);
				IOutlookFolderInfo projects = loader.GetFolderFromPath(new[] { "Personal Folders", "Inbox", "Projects" }, null, false);
				IOutlookFolderInfo inbox = loader.GetFolderFromPath(new[] { "Personal Folders", "Inbox" }, null, false);
				var items = new[] { loader.CreateCheckItemFromFolder(odd), loader.CreateCheckItemFromFolder(projects), loader.CreateCheckItemFromFolder(inbox),
					loader.CreateCheckItemFromStore(loader.DefaultStorage) };
				items[1].CheckState = OutlookCheckState.SimpleCheck;
				strings = OutlookItemsConverter.CreateStringsFromItems(logon, items);
				IOutlookCheckItem[] back = OutlookItemsConverter.CreateItemsFromStrings(logon, strings, false);
				Assert.Equal(items.Select(i => i.CheckState), back.Select(i => i.CheckState));
				Assert.Equal(new[] { odd.EntryHash, projects.EntryHash, inbox.EntryHash }, back.Take(3).Select(i => loader.GetFolderFromCheck(i).EntryHash));
				Assert.Equal(@"Q|A {2024}\x", back[0].Name);
				Assert.Equal(loader.DefaultStorage.EntryHash, loader.GetStorageFromCheck(back[3]).EntryHash);
				Assert.Equal(strings, OutlookItemsConverter.CreateStringsFromItems(logon, back));
				folders = strings.Skip(1).ToArray();
			}
			// A new logon has loaded no folder yet.
			using (var logon = Logon())
			{
				IOutlookCheckItem[] back = OutlookItemsConverter.CreateItemsFromStrings(logon, folders, false);
				Assert.Equal(new[] { "Projects", "Inbox", "Top of Personal Folders" }, back.Select(i => logon.FolderLoader.GetFolderFromCheck(i).Name));
			}
		}

		[Fact]
		public void AnEmailSelectionGoesToItsStringAndBackUnchanged()
		{
			var emails = new IOutlookCheckEmail[]
			{
				new OutlookCheckEmail { Name = "Smith, Jane [Sales: \"EU\"] <x>", Type = "SMTP", Address = "jane.smith@example.com", EntryId = new byte[] { 1, 2, 0xAB } },
				new OutlookCheckEmail { Name = @"Ops {24|7}\", Type = "EX", Address = "/o=Example/cn=ops", Email = "/o=Example/cn=ops" },
			};
			using (var logon = Logon())
			{
				string[] strings = OutlookEmailsConverter.CreateStringsFromEmails(logon, emails);
				IOutlookCheckEmail[] back = OutlookEmailsConverter.CreateEmailsFromStrings(logon, strings, false);
				Assert.Equal(emails.Select(Text), back.Select(Text));
				Assert.Equal(strings, OutlookEmailsConverter.CreateStringsFromEmails(logon, back));
			}
		}

		static string Text(IOutlookCheckEmail email)
		{
			return string.Join("|", email.Name, email.Type, email.Address, email.EntryId == null ? null : System.BitConverter.ToString(email.EntryId));
		}
	}
}
