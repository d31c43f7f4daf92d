using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine;
using Xunit;

namespace TordeLor.Tests.Outlook
{
	/// <summary>
	/// Items, messages, recipients, attachments and properties of the Outlook layer on the MAPI
	/// stand-in's fixture. Each test logs on afresh, so the fixture is read again.
	/// </summary>
	[Collection("MAPI")]
	public class ItemTests : IDisposable
	{
		const uint PR_SUBJECT = 0x0037001F;
		readonly OutlookLogon logon = new OutlookLogon();

		public ItemTests()
		{
			Assert.True(logon.Initialize("Outlook"));
		}

		public void Dispose()
		{
			logon.Dispose();
		}

		IOutlookFolderInfo Folder(params string[] path)
		{
			return logon.FolderLoader.GetFolderFromPath(new[] { "Personal Folders" }.Concat(path).ToArray(), null, false);
		}

		static string Subject(IOutlookItem item)
		{
			return item.Properties.GetString(PR_SUBJECT);
		}

		List<string> Subjects(IOutlookFolderInfo folder)
		{
			return logon.ItemLoader.GetItems(null, folder).Select(Subject).OrderBy(s => s).ToList();
		}

		[Fact]
		public void ListsFilteredItemsAndSavesChangedProperties()
		{
			IOutlookItemLoader loader = logon.ItemLoader;
			IOutlookFolderInfo inbox = Folder("Inbox");
			OutlookRestriction march = new OutlookRestriction();
			march.Add(OutlookRestrictionType.DateFrom, OutlookRestrictionRelop.RelopGe, new DateTime(2024, 3, 1));
			march.Add(OutlookRestrictionType.DateTo, OutlookRestrictionRelop.RelopLe, new DateTime(2024, 3, 31, 23, 59, 59));
			Assert.Equal(new[] { "Lunch on Friday?", "Status report" }, loader.GetItems(march, inbox).Select(Subject).OrderBy(s => s));
			OutlookRestriction attached = new OutlookRestriction();
			attached.Add(OutlookRestrictionType.HasAttachments, OutlookRestrictionRelop.RelopNe, null);
			IOutlookItemInfo info = loader.GetItemsInfo(attached, inbox).Single();
			OutlookRestriction all = new OutlookRestriction();
			all.Add(OutlookRestrictionType.AllItems, OutlookRestrictionRelop.Equal, null);
			Assert.Equal(3, loader.GetItemsInfo(all, inbox).Count);

			IOutlookMessage message = (IOutlookMessage)loader.OpenItem(info.EntryId, OutlookItemType.Unknown);
			Assert.Equal("Status report", Subject(message));
			Assert.Equal("The weekly status report is attached.", message.BodyText);
			Assert.True(message.IsRead);
			Assert.Equal(OutlookImportance.High, message.Importance);
			Assert.Equal("jane.smith@example.com", message.From.OriginalAddress);
			Assert.Equal("john.doe@example.com", message.To.Single().Email);
			Assert.Equal(new DateTime(2024, 3, 1, 9, 30, 0, DateTimeKind.Utc), DateTime.FromOADate(message.Received).ToUniversalTime());

			message.Properties.Set(PR_SUBJECT, "Status report (read)");
			message.BodyHtml = "<p>Caf\u00e9 &amp; more</p>";
			message.IsRead = false;
			message.Importance = OutlookImportance.Low;
			message.Categories = new List<string> { "Projects", "Red Category" };
			BaseObject value = BaseObject.Create(typeof(StringObject), null, null, null);
			value.Native = "Q1";
			message.ObjectProperties.SetStringValue("Quarter", value);
			message.SaveChanges(false);
			message.Dispose();

			IOutlookMessage saved = (IOutlookMessage)loader.OpenItem(info.EntryId, OutlookItemType.Unknown);
			Assert.Equal("Status report (read)", Subject(saved));
			Assert.Equal("<p>Caf\u00e9 &amp; more</p>", saved.BodyHtml);
			Assert.Equal(OutlookBodyType.Html, saved.BodyType);
			Assert.False(saved.IsRead);
			Assert.Equal(OutlookImportance.Low, saved.Importance);
			Assert.Equal(new[] { "Projects", "Red Category" }, saved.Categories);
			Assert.Equal("Q1", saved.ObjectProperties.GetStringValue("Quarter"));
			Assert.Equal("report.txt", saved.GetAttachments(false).Single().FileName);
		}

		[Fact]
		public void SendsANewMessageAndCopiesMovesAndDeletesItems()
		{
			IOutlookItemLoader loader = logon.ItemLoader;
			IOutlookMessage message = (IOutlookMessage)logon.CreateObject(OutlookObjectType.Message);
			message.Properties.Set(PR_SUBJECT, "Plans");
			message.BodyText = "See the plan attached.";
			foreach (string email in new[] { "jane.smith@example.com", "bob@example.net" })
			{
				IOutlookAddress address = (IOutlookAddress)logon.CreateObject(OutlookObjectType.Address);
				address.Type = "SMTP";
				address.Email = email;
				address.DisplayName = email.Split('@')[0];
				message.CreateRecipient(-1, OutlookAddressType.To, address);
			}
			IOutlookAttachment file = (IOutlookAttachment)logon.CreateObject(OutlookObjectType.Attachment);
			file.Method = OutlookAttachmentMethod.ByValue;
			file.FileName = "plan.txt";
			file.FilePath = "/home/john/plan.txt";
			DataStream content = new DataStream();
			content.Write(Encoding.UTF8.GetBytes("step 1"), 0, 6);
			file.Content = content;
			message.CreateAttachment(-1, file);
			IOutlookAddress team = (IOutlookAddress)logon.CreateObject(OutlookObjectType.Address);
			team.Type = "SMTP";
			team.Email = "team@example.com";
			team.DisplayName = "Team";
			message.ReplyTo = new List<IOutlookAddress> { team };

			loader.SendItem(message, logon.FolderLoader.CurrentProfile.Accounts.FirstOrDefault());
			IOutlookMessage sent = (IOutlookMessage)loader.GetItems(null, Folder("Sent Items")).Single(i => Subject(i) == "Plans");
			Assert.Equal(new[] { "bob@example.net", "jane.smith@example.com" }, sent.To.Select(a => a.Email).OrderBy(e => e));
			IOutlookAttachment attachment = sent.GetAttachments(false).Single();
			Assert.Equal("plan.txt", attachment.FileName);
			Assert.Equal("/home/john/plan.txt", attachment.FilePath);
			Assert.Equal("step 1", Encoding.UTF8.GetString(attachment.Content.ToArray()));
			Assert.Equal("john.doe@example.com", sent.Sender.OriginalAddress);
			Assert.Equal("team@example.com", sent.ReplyTo.Single().Email);
			Assert.Empty(loader.GetItems(null, Folder("Drafts")));

			IOutlookFolderInfo projects = Folder("Inbox", "Projects");
			logon.FolderLoader.CopyItem(sent, projects, false);
			logon.FolderLoader.CopyItem(sent, Folder("Drafts"), true);
			Assert.Equal(new[] { "Plans" }, Subjects(projects));
			Assert.Equal(new[] { "Plans" }, Subjects(Folder("Drafts")));
			Assert.Equal(new[] { "Re: Status report" }, Subjects(Folder("Sent Items")));

			IOutlookItem copy = loader.GetItems(null, projects).Single();
			loader.DeleteItem(copy, Folder("Deleted Items"), false);
			Assert.Empty(Subjects(projects));
			Assert.Equal(new[] { "Plans" }, Subjects(Folder("Deleted Items")));
			loader.DeleteAllItems(Folder("Deleted Items"), true);
			Assert.Empty(Subjects(Folder("Deleted Items")));
		}

		[Fact]
		public void AnAddressTypeChangeRebuildsTheSendersOwnEntryId()
		{
			IOutlookItemInfo info = logon.ItemLoader.GetItemsInfo(null, Folder("Inbox")).Last();
			IOutlookMessage message = (IOutlookMessage)logon.ItemLoader.OpenItem(info.EntryId, OutlookItemType.Unknown);
			Assert.Equal("SMTP", message.From.Type);
			Assert.Equal("SMTP", logon.AddressLoader.GetAddressFromCheck(new OutlookCheckEmail { EntryId = message.From.EntryId }).Type);
			message.From.Type = "EX";
			message.From.DisplayName = "Billing Team";
			message.SaveChanges(false);

			IOutlookMessage saved = (IOutlookMessage)logon.ItemLoader.OpenItem(info.EntryId, OutlookItemType.Unknown);
			Assert.Equal(info.EntryId, saved.EntryId);
			Assert.Equal("EX", logon.AddressLoader.GetAddressFromCheck(new OutlookCheckEmail { EntryId = saved.From.EntryId }).Type);
		}

		[Fact]
		public void ReadsContactsAppointmentsTasksAndNotes()
		{
			IOutlookItemLoader loader = logon.ItemLoader;
			List<IOutlookItem> contacts = loader.GetItems(null, Folder("Contacts"));
			IOutlookContact jane = contacts.OfType<IOutlookContact>().Single(c => !c.IsGroup);
			Assert.Equal("Smith", jane.Properties.GetString(0x3A11001F));
			IOutlookAddress email1 = (IOutlookAddress)logon.AddressLoader.CreateObject(jane, OutlookItemObjectType.ContactEmail1);
			Assert.Equal("jane.smith@example.com", email1.OriginalAddress);
			IOutlookAddress email2 = (IOutlookAddress)logon.AddressLoader.CreateObject(jane, OutlookItemObjectType.ContactEmail2);
			email2.DisplayName = "Jane (home)";
			email2.Type = "SMTP";
			email2.Email = "jane@home.example";
			jane.SaveChanges(false);
			IOutlookItem saved = loader.OpenItem(jane.EntryId, OutlookItemType.Unknown);
			Assert.Equal("jane@home.example", ((IOutlookAddress)logon.AddressLoader.CreateObject(saved, OutlookItemObjectType.ContactEmail2)).OriginalAddress);
			IOutlookContact club = contacts.OfType<IOutlookContact>().Single(c => c.IsGroup);
			Assert.Equal("bob@example.net", logon.AddressLoader.GetAddressMembers(club.Group).Cast<IOutlookAddress>().Single().Email);

			IOutlookAppointment meeting = (IOutlookAppointment)loader.GetItems(null, Folder("Calendar")).Single();
			Assert.Equal(OutlookItemType.Appointment, meeting.ItemType);
			Assert.Equal("Team meeting", Subject(meeting));
			IOutlookTask task = (IOutlookTask)loader.GetItems(null, Folder("Tasks")).Single();
			Assert.Equal("Prepare the budget", Subject(task));
			IOutlookNote note = (IOutlookNote)loader.GetItems(null, Folder("Notes")).Single();
			Assert.Equal("Call the plumber about the leak.", note.BodyText);
		}

		[Fact]
		public void ExportsAnItemToMimeAndMsgAndImportsItBack()
		{
			IOutlookItemLoader loader = logon.ItemLoader;
			IOutlookFolderInfo inbox = Folder("Inbox");
			IOutlookMessage report = (IOutlookMessage)loader.GetItems(null, inbox).Single(i => Subject(i) == "Status report");

			DataStream mime = report.Mime;
			IOutlookMessage fromMime = (IOutlookMessage)logon.FolderLoader.CreateNewItem(Folder("Drafts"));
			fromMime.Mime = mime;
			fromMime.SaveChanges(false);
			IOutlookMessage imported = (IOutlookMessage)loader.GetItems(null, Folder("Drafts")).Single();
			Assert.Equal("Status report", Subject(imported));
			Assert.Equal("The weekly status report is attached.", imported.BodyText.TrimEnd());
			Assert.Equal("jane.smith@example.com", imported.From.OriginalAddress);
			Assert.Equal("john.doe@example.com", imported.To.Single().Email);
			Assert.Equal("report.txt", imported.GetAttachments(false).Single().FileName);

			DataStream msg = loader.CreateMsgFromItem(report, true);
			IOutlookItem fromMsg = loader.CreateItem(Folder("Inbox", "Newsletters"), null);
			loader.CreateItemFromMsg(fromMsg, msg);
			fromMsg.SaveChanges(false);
			IOutlookMessage copy = (IOutlookMessage)loader.GetItems(null, Folder("Inbox", "Newsletters")).Single();
			Assert.Equal("Status report", Subject(copy));
			Assert.Equal(OutlookImportance.High, copy.Importance);
			Assert.Equal("All projects are on track.", Encoding.UTF8.GetString(copy.GetAttachments(false).Single().Content.ToArray()));
		}

		[Fact]
		public void TakesMimeByItsHeaderLinesAndRefusesOtherText()
		{
			IOutlookMessage message = (IOutlookMessage)logon.FolderLoader.CreateNewItem(Folder("Drafts"));
			message.Mime = Data("MIME-Version: 1.0\r\nSubject: Hi\r\n\r\nHello\r\n");
			Assert.Equal("Hi", Subject(message));
			Assert.ThrowsAny<Exception>(() => message.Mime = Data("Dear Bob: the invoice is paid.\r\n"));
		}

		static DataStream Data(string text)
		{
			DataStream data = new DataStream();
			data.Write(Encoding.ASCII.GetBytes(text), 0, text.Length);
			return data;
		}
	}
}
