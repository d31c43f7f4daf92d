using System;
using System.Linq;
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine;
using TordeLor.Engine.Component.Outlook;
using Xunit;
using static TordeLor.Tests.Outlook.Outlook;

namespace TordeLor.Tests.Outlook
{
	/// <summary>
	/// The Outlook component's jobs on the MAPI stand-in's fixture, each a schema run as the
	/// executor runs it.
	/// </summary>
	[Collection("MAPI")]
	public class JobTests
	{
		[Fact]
		public void MessagesOfAFolderAreReadAndChanged()
		{
			var root = new RootContext(true);
			var group = root.RootGroup;
			Global(root, typeof(OutlookMessageObject), "Input", external: true);
			Sequence(group,
				Action(group, ActionVerb.Set, Ref("Input", "IsRead"), Value(typeof(BooleanObject), "True")),
				Action(group, ActionVerb.New, Ref("Input", "Categories"), Value(typeof(StringObject), "Processed")));
			string schema = Save(root, "Mark", typeof(OutlookMessageObject));

			using (var logon = Logon())
			{
				var run = Run(schema, CliTag.Object + "=\\Inbox");
				Assert.True(run.error == null, run.error?.ToString());
				Assert.Equal(new[] { "Mark.rjs: Invoice 2024-017: Output", "Mark.rjs: Lunch on Friday?: Output", "Mark.rjs: Status report: Output" }, run.info.OrderBy(i => i));
				var items = logon.ItemLoader.GetItems(null, Folder(logon, "Inbox"));
				Assert.All(items, i => Assert.True(i.IsRead));
				Assert.All(items, i => Assert.Contains("Processed", i.Categories));
			}
		}

		[Fact]
		public void FolderAndStoreFunctionsWork()
		{
			var root = new RootContext(true);
			var group = root.RootGroup;
			foreach (string name in new[] { "Inbox", "Reports", "Year" })
				Global(root, typeof(OutlookFolderObject), name);
			Global(root, typeof(NumericObject), "Count");
			Global(root, typeof(NumericObject), "Size");
			Global(root, typeof(OutlookStorageObject), "Archive");
			Global(root, typeof(StringObject), "Removed");
			string file = "/home/john/Outlook Files/Archive.pst";
			Sequence(group,
				Call(group, "OpenFolder", ("Path", Texts(Store, "Inbox")), ("Folder", Ref("Inbox"))),
				Call(group, "CreateOpenFolderName", ("Parent", Ref("Inbox")), ("Type", Value(typeof(OutlookItemTypeObject), OutlookItemType.Message.ToString())),
					("Name", Text("Reports")), ("Create", Bool(true)), ("Folder", Ref("Reports"))),
				Call(group, "IsSubfolderOf", ("Folder", Ref("Reports")), ("Parent", Ref("Inbox"))),
				Call(group, "IsSubfolderOfType", ("Folder", Ref("Reports")), ("Type", Value(typeof(OutlookFolderTypeObject), OutlookFolderType.Inbox.ToString()))),
				Call(group, "GetItemsCount", ("Parent", Ref("Inbox")), ("Subfolders", Bool(false)), ("Count", Ref("Count"))),
				Check(group, Ref("Count"), BlockCondition.Equal, "3"),
				Call(group, "GetItemsSize", ("Parent", Ref("Inbox")), ("Subfolders", Bool(true)), ("Size", Ref("Size"))),
				Check(group, Ref("Size"), BlockCondition.Greater, "0"),
				Call(group, "DeleteFolder", ("Folder", Ref("Reports")), ("Permanently", Bool(true))),
				Call(group, "CreateOpenStorage", ("Name", Text("Archive")), ("Path", Value(typeof(FilenameObject), file)), ("Password", Text("")),
					("Unicode", Bool(true)), ("Storage", Ref("Archive"))),
				Call(group, "GetItemsCount", ("Parent", Ref("Archive")), ("Subfolders", Bool(true)), ("Count", Ref("Count"))),
				Check(group, Ref("Count"), BlockCondition.Equal, "1"),
				Call(group, "CreateOpenFolder", ("Parent", Ref("Archive")), ("Path", Texts("2023")),
					("Type", Value(ListObject.CreateType(typeof(OutlookItemTypeObject)), OutlookItemType.Message.ToString())), ("Create", Bool(false)), ("Folder", Ref("Year"))),
				Check(group, Ref("Year", "Name"), BlockCondition.Equal, "2023"),
				Call(group, "DeleteStorage", ("Storage", Ref("Archive")), ("Path", Ref("Removed"))),
				Check(group, Ref("Removed"), BlockCondition.Equal, file));
			string schema = Save(root, "Folders");

			using (var logon = Logon())
			{
				var run = Run(schema);
				Assert.True(run.error == null, run.error?.ToString());
				Assert.Equal(new[] { "Folders.rjs: Output" }, run.info);
				Assert.Null(Folder(logon, "Inbox", "Reports"));
				Assert.Single(logon.FolderLoader.GetAllStorages(true));
			}
		}

		static Reference At(string name, string list, int index, params string[] path)
		{
			var items = new[] { new Reference.PathItem(list), new Reference.PathItem(ListObject.PropertyIndex, new Reference.Parameter(0, index.ToString(), typeof(NumericObject))) };
			return new Reference(ReferenceKind.Global, name, items.Concat(path.Select(p => new Reference.PathItem(p))).ToArray());
		}

		[Fact]
		public void ItemFunctionsWork()
		{
			var root = new RootContext(true);
			var group = root.RootGroup;
			foreach (string name in new[] { "Inbox", "Drafts", "Deleted", "Sent" })
				Global(root, typeof(OutlookFolderObject), name);
			foreach (string name in new[] { "Msg", "Copy" })
				Global(root, typeof(OutlookMessageObject), name);
			Global(root, typeof(OutlookItemObject), "Opened");
			Global(root, typeof(DataObject), "Data");
			Global(root, typeof(OutlookAttachmentObject), "Link");
			Global(root, typeof(NumericObject), "Count");
			var blocks = new System.Collections.Generic.List<BaseBlock>();
			foreach (var (name, folder) in new[] { ("Inbox", "Inbox"), ("Drafts", "Drafts"), ("Deleted", "Deleted Items"), ("Sent", "Sent Items") })
				blocks.Add(Call(group, "OpenFolder", ("Path", Texts(Store, folder)), ("Folder", Ref(name))));
			blocks.AddRange(new BaseBlock[] {
				Action(group, ActionVerb.Set, Ref("Msg"), At("Inbox", "Items", 0)),
				Check(group, Ref("Msg", "Subject"), BlockCondition.Equal, "Status report"),
				Call(group, "LoadAllHeaders", ("Item", Ref("Msg"))),
				Call(group, "SetEmailVisibility", ("Item", Ref("Msg")), ("Index", Number(0)), ("Show", Bool(true))),
				Call(group, "CreateMsgFromItem", ("Item", Ref("Msg")), ("Unicode", Bool(true)), ("Data", Ref("Data"))),
				Call(group, "CreateItemFromMsg", ("Item", Ref("Copy")), ("Data", Ref("Data"))),
				Check(group, Ref("Copy", "Subject"), BlockCondition.Equal, "Status report"),
				Call(group, "OpenItem", ("Data", Ref("Msg", "EntryId")), ("Type", Value(typeof(OutlookItemTypeObject), OutlookItemType.Message.ToString())), ("Item", Ref("Opened"))),
				Check(group, Ref("Opened", "Message", "Subject"), BlockCondition.Equal, "Status report"),
				Call(group, "CreateAttachmentLink", ("Path", Value(typeof(FilenameObject), "/home/john/notes.txt")), ("Name", Text("notes")), ("Attachment", Ref("Link"))),
				Action(group, ActionVerb.New, Ref("Msg", "Attachments"), Ref("Link")),
				Check(group, Ref("Msg", "Attachments", ListObject.PropertySize), BlockCondition.Equal, "2"),
				Call(group, "DeleteAttachment", ("Attachment", At("Msg", "Attachments", 1))),
				Call(group, "CopyItem", ("Item", Ref("Msg")), ("Folder", Ref("Drafts"))),
				Call(group, "MoveItem", ("Item", Ref("Msg")), ("Folder", Ref("Deleted")), ("Immediately", Bool(true))),
				Call(group, "DeleteItem", ("Item", At("Drafts", "Items", 0)), ("Immediately", Bool(true)), ("Permanently", Bool(true))),
				Call(group, "SendItem", ("Item", Ref("Copy")), ("Account", Value(typeof(OutlookAccountObject), "{Default}")))
			});
			foreach (var (folder, count) in new[] { ("Inbox", 2), ("Deleted", 1), ("Drafts", 0), ("Sent", 2) })
			{
				blocks.Add(Call(group, "GetItemsCount", ("Parent", Ref(folder)), ("Subfolders", Bool(false)), ("Count", Ref("Count"))));
				blocks.Add(Check(group, Ref("Count"), BlockCondition.Equal, count.ToString()));
			}
			Sequence(group, blocks.ToArray());

			using (var logon = Logon())
			{
				var run = Run(Save(root, "Items"));
				Assert.True(run.error == null, run.error?.ToString());
				Assert.Equal(new[] { "Items.rjs: Output" }, run.info);
				IOutlookItem moved = logon.ItemLoader.GetItems(null, Folder(logon, "Deleted Items")).Single();
				Assert.Equal("Status report", Subject(moved));
				Assert.Equal(new[] { "report.txt" }, moved.GetAttachments(false).Select(a => a.FileName));
				Assert.Contains(logon.ItemLoader.GetItems(null, Folder(logon, "Sent Items")), i => Subject(i) == "Status report");
			}
		}
	}
}
