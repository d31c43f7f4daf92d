using System;
using System.IO;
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
			var exe = RunExe(CliTag.SchemaFilePath + "=" + schema, CliTag.Object + "=\\Inbox");
			Assert.True(exe.code == 0, exe.error);
			Assert.Contains("Mark.rjs: Lunch on Friday?: Output", exe.output);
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
				// Permanently is left to its default.
				Call(group, "DeleteFolder", ("Folder", Ref("Reports"))),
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

		[Fact]
		public void VersionMacrosAndAddressGroupFunctionsWork()
		{
			var root = new RootContext(true);
			var group = root.RootGroup;
			Global(root, typeof(NumericObject), "Version");
			Global(root, typeof(OutlookFolderObject), "Inbox");
			Global(root, typeof(OutlookFolderObject), "Contacts");
			Global(root, typeof(OutlookMessageObject), "Msg");
			Global(root, typeof(StringObject), "Expanded");
			Sequence(group,
				Call(group, "GetOutlookVersion", ("Version", Ref("Version"))),
				Check(group, Ref("Version"), BlockCondition.Equal, "0"),
				Call(group, "OpenFolder", ("Path", Texts(Store, "Inbox")), ("Folder", Ref("Inbox"))),
				Action(group, ActionVerb.Set, Ref("Msg"), At("Inbox", "Items", 0)),
				Call(group, "ExpandMacros", ("Text", Text("Re: %{subject} from %{from}")), ("Parameter", Ref("Msg")), ("Html", Bool(false)), ("Expanded", Ref("Expanded"))),
				Check(group, Ref("Expanded"), BlockCondition.Equal, "Re: Status report from Jane Smith"),
				Action(group, ActionVerb.Set, Ref("Msg", "Subject"), Text("Q&A <draft>")),
				Call(group, "ExpandMacros", ("Text", Text("<p>Re: <rj:macro Id=\"subject\" /></p>")), ("Parameter", Ref("Msg")), ("Html", Bool(true)), ("Expanded", Ref("Expanded"))),
				Check(group, Ref("Expanded"), BlockCondition.Equal, "<p>Re: Q&amp;A &lt;draft&gt;</p>"),
				Call(group, "OpenFolder", ("Path", Texts(Store, "Contacts")), ("Folder", Ref("Contacts"))),
				Call(group, "UpdateAddressGroup", ("Group", Value(typeof(OutlookAddressObject), "\\Contacts\\Lunch Club")), ("Address", Text("new.friend@example.org")), ("Release", Bool(true))));

			using (var logon = Logon())
			{
				var run = Run(Save(root, "Functions"));
				Assert.True(run.error == null, run.error?.ToString());
				Assert.Equal(new[] { "Functions.rjs: Output" }, run.info);
				IOutlookContact lunch = (IOutlookContact)logon.ItemLoader.GetItems(null, Folder(logon, "Contacts")).Single(i => Subject(i) == "Lunch Club");
				Assert.Equal(new[] { "bob@example.net", "new.friend@example.org" }, logon.AddressLoader.GetAddressMembers(lunch.Group).Select(a => a.Email));
			}
		}

		[Fact]
		public void MimeBecomesAnMboxMessage()
		{
			string mime = "From: Jane Smith <jane.smith@example.com>\r\nSubject: Hi\r\n\r\nFrom here on\r\nit works.";
			var root = new RootContext(true);
			var group = root.RootGroup;
			Global(root, typeof(DataObject), "Mime");
			var mbox = Global(root, typeof(DataObject), "Mbox", external: true);
			Sequence(group,
				Action(group, ActionVerb.Set, Ref("Mime", DataObject.PropertyBase64), Text(Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(mime)))),
				Call(group, "ConvertMimeToMbox", ("Mime", Ref("Mime")), ("Mbox", Ref("Mbox"))));
			Assert.True(root.Register());
			Assert.Equal(ConnectorType.Output, root.Run(RunGroup.Root, LoggingLevel.None));
			string text = System.Text.Encoding.ASCII.GetString(((DataStream)mbox.Native).ToArray());
			Assert.Matches("^From - \\w{3} \\w{3} \\d+ \\d\\d:\\d\\d:\\d\\d \\d{4}\r\n"
				+ "From: Jane Smith <jane.smith@example.com>\r\nSubject: Hi\r\nContent-Length: 24\r\n\r\n>From here on\r\nit works\\.$", text);
		}

		/// <summary>
		/// A schema over items of the given type that runs the blocks on each, saved under the
		/// type's name.
		/// </summary>
		static string Over(Type input, Func<BlockGroup, BaseBlock[]> blocks)
		{
			var root = new RootContext(true);
			Global(root, input, "Input", external: true);
			Sequence(root.RootGroup, blocks(root.RootGroup));
			return Save(root, input.Name, input);
		}

		[Fact]
		public void ItemsOfEveryKindAreIterated()
		{
			var kinds = new (string folder, string schema, string[] outcomes)[]
			{
				("Contacts", Over(typeof(OutlookContactObject), g => new BaseBlock[] { Check(g, Ref("Input", "IsDistList"), BlockCondition.Equal, "False") }),
					new[] { "Jane Smith: Output", "Lunch Club: No" }),
				("Calendar", Over(typeof(OutlookAppointmentObject), g => new BaseBlock[0]), new[] { "Team meeting: Output" }),
				("Tasks", Over(typeof(OutlookTaskObject), g => new BaseBlock[0]), new[] { "Prepare the budget: Output" }),
				("Notes", Over(typeof(OutlookNoteObject), g => new BaseBlock[] { Check(g, Ref("Input", "BodyText"), BlockCondition.Equal, "Call the plumber about the leak.") }),
					new[] { "Call the plumber: Output" }),
			};
			foreach (var (folder, schema, outcomes) in kinds)
			{
				var run = Run(schema, CliTag.Object + "=\\" + folder);
				Assert.True(run.error == null, run.error?.ToString());
				Assert.Equal(outcomes.Select(o => Path.GetFileName(schema) + ": " + o), run.info.OrderBy(i => i));
			}

			// The journal is empty: a utility run first adds an entry to it.
			var root = new RootContext(true);
			var group = root.RootGroup;
			Global(root, typeof(OutlookFolderObject), "Journal");
			Global(root, typeof(OutlookJournalObject), "Entry");
			Sequence(group,
				Call(group, "OpenFolder", ("Path", Texts(Store, "Journal")), ("Folder", Ref("Journal"))),
				Action(group, ActionVerb.Set, Ref("Entry", "Subject"), Text("Called Bob")),
				Action(group, ActionVerb.New, Ref("Journal", "Items"), Ref("Entry")));
			string journal = Over(typeof(OutlookJournalObject), g => new BaseBlock[0]);
			var logged = Run(new[] { Save(root, "NewEntry"), journal }, CliTag.Object + "=\\Journal");
			Assert.True(logged.error == null, logged.error?.ToString());
			Assert.Equal(new[] { "NewEntry.rjs: Output", "OutlookJournalObject.rjs: Called Bob: Output" }, logged.info);
		}

		/// <summary>
		/// Blocks that add the given property of each item of a list, and a comma, to the global
		/// Names, then end in Output when Names is as expected, else in No.
		/// </summary>
		static void Collect(BlockGroup group, Reference list, string property, string expected)
		{
			group.Root.GlobalManager.Register(BaseObject.Create(typeof(StringObject), "Names", null, null));
			group.ObjectManager.Register(BaseObject.Create(typeof(NumericObject), "i", null, null));
			var index = new Reference(ReferenceKind.Local, "i");
			var item = new Reference(list.Kind, list.Name, (list.Path ?? new Reference.PathItem[0]).Concat(new[] {
				new Reference.PathItem(ListObject.PropertyIndex, new Reference.Parameter(0, new Reference(ReferenceKind.Local, "i"))),
				new Reference.PathItem(property) }).ToArray());
			var iterator = new IteratorBlock(group);
			group.Blocks.Add(iterator);
			iterator.Data[IteratorBlock.DataList] = list;
			iterator.Data[IteratorBlock.DataIndex] = index;
			var add = Action(group, ActionVerb.Set, Ref("Names"), Value(typeof(StringObject), "\uFFFC\uFFFC,", Ref("Names"), item));
			var check = Check(group, Ref("Names"), BlockCondition.Equal, expected);
			Link(group.Blocks.Start.Connectors[ConnectorType.Output], iterator.Connectors.Inputs[0]);
			Link(iterator.Connectors[ConnectorType.Output], add.Connectors.Inputs[0]);
			Link(add.Connectors[ConnectorType.Output], iterator.Connectors.Inputs[1]);
			Link(iterator.Connectors[ConnectorType.End], check.Connectors.Inputs[0]);
			Link(check.Connectors[ConnectorType.Yes], Finish(group, ConnectorType.Output));
			Link(check.Connectors[ConnectorType.No], Finish(group, ConnectorType.No));
			foreach (BaseBlock block in new BaseBlock[] { iterator, add, check })
				Link(block.Connectors[ConnectorType.Error], Finish(group, ConnectorType.Error));
		}

		[Fact]
		public void AttachmentsAddressesAccountsAndCategoriesAreIterated()
		{
			var root = new RootContext(true);
			Global(root, typeof(OutlookMessageObject), "Input", external: true);
			Collect(root.RootGroup, Ref("Input", "Attachments"), "FileName", "report.txt,");
			var attachments = Run(Save(root, "Attachments", typeof(OutlookMessageObject)), CliTag.Object + "=\\Inbox");
			Assert.True(attachments.error == null, attachments.error?.ToString());
			Assert.Equal(new[] { "Attachments.rjs: Invoice 2024-017: No", "Attachments.rjs: Lunch on Friday?: No", "Attachments.rjs: Status report: Output" }, attachments.info.OrderBy(i => i));

			string addresses = Over(typeof(OutlookAddressObject), g => new BaseBlock[] { Check(g, Ref("Input", "Type"), BlockCondition.Equal, "SMTP") });
			var run = Run(addresses, CliTag.Object + "=\"Jane Smith\" [SMTP:jane.smith@example.com],\"Bob Miller\" [SMTP:bob@example.net]");
			Assert.True(run.error == null, run.error?.ToString());
			Assert.Equal(new[] { "OutlookAddressObject.rjs: Jane Smith <jane.smith@example.com>: Output", "OutlookAddressObject.rjs: Bob Miller <bob@example.net>: Output" }, run.info);

			root = new RootContext(true);
			Global(root, ListObject.CreateType(typeof(OutlookAccountObject)), "Accounts");
			Collect(root.RootGroup, Ref("Accounts"), "Name", "Work,Private,");
			root.RootGroup.Blocks.Start.Connectors[ConnectorType.Output].External.External = null;
			var set = Action(root.RootGroup, ActionVerb.Set, Ref("Accounts"), Value(ListObject.CreateType(typeof(OutlookAccountObject)), "Work\nPrivate"));
			var iterator = root.RootGroup.Blocks.OfType<IteratorBlock>().Single();
			Link(root.RootGroup.Blocks.Start.Connectors[ConnectorType.Output], set.Connectors.Inputs[0]);
			Link(set.Connectors[ConnectorType.Output], iterator.Connectors.Inputs[0]);
			Link(set.Connectors[ConnectorType.Error], Finish(root.RootGroup, ConnectorType.Error));
			string accounts = Save(root, "Accounts");

			root = new RootContext(true);
			Collect(root.RootGroup, new Reference(ReferenceKind.Static, typeof(OutlookProfileObject).Name, new Reference.PathItem("Categories")), "Name", "Red Category,Projects,");
			string categories = Save(root, "Categories");
			run = Run(new[] { accounts, categories });
			Assert.True(run.error == null, run.error?.ToString());
			Assert.Equal(new[] { "Accounts.rjs: Output", "Categories.rjs: Output" }, run.info);
		}

		[Fact]
		public void ASendersEmailIsRead()
		{
			string schema = Over(typeof(OutlookMessageObject), g => new BaseBlock[] { Check(g, Ref("Input", "From", "Email"), BlockCondition.Equal, "bob@example.net") });
			var run = Run(schema, CliTag.Object + "=\\Inbox");
			Assert.True(run.error == null, run.error?.ToString());
			Assert.Equal(new[] { "OutlookMessageObject.rjs: Invoice 2024-017: No", "OutlookMessageObject.rjs: Lunch on Friday?: Output", "OutlookMessageObject.rjs: Status report: No" }, run.info.OrderBy(i => i));
		}

		[Fact]
		public void AnItemsPriorityIsItsImportance()
		{
			// High: set to Low, Output; else Normal: Yes.
			var root = new RootContext(true);
			var group = root.RootGroup;
			Global(root, typeof(OutlookMessageObject), "Input", external: true);
			var high = Check(group, Ref("Input", "Priority"), BlockCondition.Equal, "High");
			var normal = Check(group, Ref("Input", "Priority"), BlockCondition.Equal, "Normal");
			var low = Action(group, ActionVerb.Set, Ref("Input", "Priority"), Value(typeof(OutlookImportanceObject), "Low"));
			Sequence(group, high, low);
			Link(high.Connectors[ConnectorType.No], normal.Connectors.Inputs[0]);
			Link(normal.Connectors[ConnectorType.Yes], Finish(group, ConnectorType.Yes));
			Link(normal.Connectors[ConnectorType.No], Finish(group, ConnectorType.No));
			Link(normal.Connectors[ConnectorType.Error], Finish(group, ConnectorType.Error));

			using (var logon = Logon())
			{
				var run = Run(Save(root, "Priority", typeof(OutlookMessageObject)), CliTag.Object + "=\\Inbox");
				Assert.True(run.error == null, run.error?.ToString());
				Assert.Equal(new[] { "Priority.rjs: Invoice 2024-017: Yes", "Priority.rjs: Lunch on Friday?: Yes", "Priority.rjs: Status report: Output" }, run.info.OrderBy(i => i));
				Assert.Equal(OutlookImportance.Low, logon.ItemLoader.GetItems(null, Folder(logon, "Inbox")).Single(i => Subject(i) == "Status report").Importance);
			}
		}

		[Fact]
		public void CategoriesSetAreReadBack()
		{
			var categories = new Reference(ReferenceKind.Static, typeof(OutlookProfileObject).Name, new Reference.PathItem("Categories"));
			var root = new RootContext(true);
			Sequence(root.RootGroup, Action(root.RootGroup, ActionVerb.Set, categories, Value(ListObject.CreateType(typeof(OutlookCategoryObject)), "Urgent\nHome\nR&D <lab>")));
			string set = Save(root, "SetCategories");
			root = new RootContext(true);
			Collect(root.RootGroup, categories, "Name", "Urgent,Home,R&D <lab>,");
			string read = Save(root, "ReadCategories");

			using (Logon())
			{
				var run = Run(new[] { set, read });
				Assert.True(run.error == null, run.error?.ToString());
				Assert.Equal(new[] { "SetCategories.rjs: Output", "ReadCategories.rjs: Output" }, run.info);
				run = Run(read);
				Assert.Equal(new[] { "ReadCategories.rjs: Output" }, run.info);
			}
		}

		[Fact]
		public void AMissingSchemaFileIsNamed()
		{
			string open = Over(typeof(OutlookMessageObject), g => new BaseBlock[0]), gone = Path.Combine(Home, "Gone.rjs");
			var run = RunExe(CliTag.SchemaFilePath + "=" + open, CliTag.SchemaFilePath + "=" + gone, CliTag.Object + "=\\Inbox");
			Assert.Equal(1, run.code);
			Assert.Contains("Schema file not found: " + gone, run.error);
		}

		[Fact]
		public void AMissingFolderEndsInTheErrorConnectorWithItsPath()
		{
			var root = new RootContext(true);
			var group = root.RootGroup;
			Global(root, typeof(OutlookFolderObject), "Folder");
			Sequence(group, Call(group, "OpenFolder", ("Path", Texts(Store, "Inbox", "Nowhere")), ("Folder", Ref("Folder"))));
			var run = RunExe(CliTag.SchemaFilePath + "=" + Save(root, "Missing"));
			Assert.Equal(1, run.code);
			Assert.Contains("Missing.rjs: " + ConnectorType.Error, run.output);
			Assert.Contains("Folder doesn't exist: Personal Folders\\Inbox\\Nowhere", run.error);
		}
	}
}
