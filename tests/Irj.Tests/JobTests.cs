using System;
using System.Collections;
using System.Linq;
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine;
using TordeLor.Engine.Component.Outlook;
using Xunit;
using static TordeLor.Tests.Irj.Irj;

namespace TordeLor.Tests.Irj
{
	/// <summary>
	/// Schemas on the native add-in's objects (IRJ*), which the stand-in serves over the MAPI
	/// stand-in's fixture.
	/// </summary>
	[Collection("MAPI")]
	public class JobTests
	{
		[Fact]
		public void AddressBooksAndTheirEntriesAndAFoldersPermissionsAreIteratedAndAPermissionChanged()
		{
			var root = new RootContext(true);
			var group = root.RootGroup;
			Global(root, typeof(OutlookAddressBookObject), "Books");
			var names = Global(root, typeof(StringObject), "Names");
			var count = Global(root, typeof(NumericObject), "Count");
			var first = Global(root, typeof(StringObject), "First");
			var rights = Global(root, ListObject.CreateType(typeof(OutlookPermissionsObject)), "Rights");
			group.ObjectManager.Register(BaseObject.Create(typeof(NumericObject), "i", null, null));
			var book = new Reference.PathItem(ListObject.PropertyIndex, new Reference.Parameter(0, new Reference(ReferenceKind.Local, "i")));
			Reference Book(string property) => new Reference(ReferenceKind.Global, "Books", new[] { Ref("Books", "AddressBooks=True").Path[0], book, new Reference.PathItem(property) });

			var iterator = new IteratorBlock(group);
			group.Blocks.Add(iterator);
			iterator.Data[IteratorBlock.DataList] = Ref("Books", "AddressBooks=True");
			iterator.Data[IteratorBlock.DataIndex] = new Reference(ReferenceKind.Local, "i");
			Link(group.Blocks.Start.Connectors[ConnectorType.Output], iterator.Connectors.Inputs[0]);
			Link(iterator.Connectors[ConnectorType.Error], Finish(group, ConnectorType.Error));
			var body = Chain(group, iterator.Connectors[ConnectorType.Output],
				Set(group, Ref("Names"), Value(typeof(StringObject), "\uFFFC\uFFFC;", Ref("Names"), Book("Name"))),
				Set(group, Ref("Count"), Value(typeof(NumericObject), "\uFFFC + \uFFFC", Ref("Count"), new Reference(ReferenceKind.Global, "Books",
					Book("Items").Path.Concat(new[] { new Reference.PathItem(ListObject.PropertySize) }).ToArray()))));
			Link(body, iterator.Connectors.Inputs[1]);
			var end = Chain(group, iterator.Connectors[ConnectorType.End],
				Set(group, Ref("First"), Value(typeof(StringObject), "\uFFFC <\uFFFC>", Ref("Books", "AddressBooks=True", "Index:0", "Items", "Index:0", "DisplayName"),
					Ref("Books", "AddressBooks=True", "Index:0", "Items", "Index:0", "Email"))),
				Set(group, Ref("Rights", "Index:2", "Role"), Value(typeof(OutlookPermissionsRoleObject), "Editor")),
				Set(group, Ref("Rights", "Index:0", "ReadAny"), Value(typeof(BooleanObject), "True")));
			Link(end, Finish(group, ConnectorType.Output));

			using (var logon = Logon())
			{
				count.Native = 0m;
				names.Native = string.Empty;
				root.SetExternal("Rights", "\\Calendar", true);
				Assert.Equal(ConnectorType.Output, Run(root));
				Assert.Equal("Global Address List;Outlook Address Book;Contacts;", names.Native);
				// Three users and a list; Jane's contact and the Lunch Club.
				Assert.Equal(6m, count.Native);
				Assert.Equal("Jane Smith <jane.smith@example.com>", first.Native);

				var calendar = StaticLoaders.Manager.FolderLoader.GetFolderByEntryId(logon.FolderLoader.GetFolderFromPath(new[] { Store, "Calendar" }, null, false).EntryId, null);
				var acl = calendar.Rights.Items;
				Assert.Equal(new[] { "Default", "Anonymous", "Jane Smith" }, acl.Select(a => a.Name));
				Assert.Equal(new[] { OutlookPermissionsRole.Custom, OutlookPermissionsRole.None, OutlookPermissionsRole.Editor }, acl.Select(a => a.Role).ToArray());
				Assert.Equal(MAPIFlags.frightsFreeBusySimple | MAPIFlags.frightsReadAny, acl[0].Rights);
			}
		}

		[Fact]
		public void TheAutocompleteListIsReadAnEntryAddedAndWrittenBack()
		{
			// The list as Outlook keeps it (an .nk2 file), written by the Outlook layer's own cache.
			var cache = new OutlookNicknameCache { MajorVersion = 0xA, MinorVersion = 0x1 };
			cache.Items.Add(new OutlookNicknameItem { NickName = "jane", DisplayName = "Jane Smith", SMTPAddress = "jane.smith@example.com", Addrtype = "SMTP", Weight = 3 });

			var root = new RootContext(true);
			var group = root.RootGroup;
			Global(root, typeof(StringObject), "List");
			Global(root, typeof(DataObject), "Data");
			Global(root, typeof(OutlookAutocompleteObject), "Autocomplete");
			Global(root, typeof(OutlookAutocompleteItemObject), "Entry");
			var read = Global(root, typeof(StringObject), "Read");
			var written = Global(root, typeof(DataObject), "Written");
			var end = Chain(group, group.Blocks.Start.Connectors[ConnectorType.Output],
				Set(group, Ref("Data", "Base64"), Ref("List")),
				Set(group, Ref("Autocomplete", "Data"), Ref("Data")),
				Set(group, Ref("Read"), Value(typeof(StringObject), "\uFFFC: \uFFFC", Ref("Autocomplete", "Items", "Index:0", "Name"), Ref("Autocomplete", "Items", "Index:0", "Email"))),
				Set(group, Ref("Entry", "Name"), "bob"),
				Set(group, Ref("Entry", "DisplayName"), "Bob Miller"),
				Set(group, Ref("Entry", "Email"), "bob@example.net"),
				Action(group, ActionVerb.New, Ref("Autocomplete", "Items"), Ref("Entry")),
				Set(group, Ref("Written"), Ref("Autocomplete", "Data")));
			Link(end, Finish(group, ConnectorType.Output));

			using (Logon())
			{
				root.SetExternal("List", Convert.ToBase64String(cache.Serialize().ToArray()), true);
				Assert.Equal(ConnectorType.Output, Run(root));
			}
			Assert.Equal("jane: jane.smith@example.com", read.Native);
			var back = new OutlookNicknameCache();
			Assert.True(back.Deserialize((DataStream)written.Native));
			Assert.Equal(new[] { "jane", "bob" }, back.Items.Select(i => i.NickName).ToArray());
			Assert.Equal(new[] { "jane.smith@example.com", "bob@example.net" }, back.Items.Select(i => i.SMTPAddress).ToArray());
			Assert.Equal(3, back.Items[0].Weight);
			Assert.Equal("Bob Miller", back.Items[1].DisplayName);
		}

		[Fact]
		public void AnAddressBookSelectionGoesToItsStringAndBack()
		{
			using (Logon())
			{
				var books = StaticLoaders.CreateAddressBook().AddressBooks.Items;
				var selected = new[] { books[0].CreateCheckItem(), books[1].AddressBooks.Items[0].CreateCheckItem() };
				foreach (var item in selected)
					item.CheckState = OutlookCheckState.SimpleCheck;

				string text = OutlookAddressConverter.CreateStringFromItems(selected);
				Assert.Equal("\\Global Address List≡\n\\Outlook Address Book\\Contacts≡", text);
				var back = OutlookAddressConverter.CreateItemsFromString(text, false);
				Assert.Equal(selected.Select(Path), back.Select(Path));
				Assert.All(back, i => Assert.Equal(OutlookCheckState.SimpleCheck, i.CheckState));

				// A schema's address book takes the selection's text, as an address-book field gives it.
				var book = new OutlookAddressBookObject();
				Assert.True(book.TryParse(text.Split('\n')[1]));
				Assert.Equal("Outlook Address Book\\Contacts", ((IRJAddressBook)book.Native).HierarchyPath);
				Assert.False(book.TryParse("\\Outlook Address Book\\Missing≡"));
			}
		}

		static string Path(IRJCheckItem item)
		{
			return string.Join("|", item.Path.Select(p => p.FolderType + ":" + p.Name));
		}
	}
}
