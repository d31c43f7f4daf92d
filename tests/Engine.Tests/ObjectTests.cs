using System;
using System.IO;
using System.Linq;
using Ionic.Zip;
using TordeLor.Common;
using TordeLor.Engine;
using Xunit;
using static TordeLor.Tests.Engine.Schema;

namespace TordeLor.Tests.Engine
{
	public class ObjectTests
	{
		static ObjectTests()
		{
			PropertyMetadata.Initialize();
		}

		[Fact]
		public void NumericExpressionsFollowPrecedenceAndBrackets()
		{
			var root = new RootContext(true);
			var group = root.RootGroup;
			Global(root, typeof(NumericObject), "X", external: true);
			var result = Global(root, typeof(NumericObject), "Result", external: true);
			Sequence(group, Action(group, ActionVerb.Set, Ref("Result"), Value(typeof(NumericObject), "(\uFFFC + 2) * 3 - 10 / 4 % 3 + -1", Ref("X"))));

			root.SetExternal("X", "4", true);
			Assert.Equal(ConnectorType.Output, Run(root));
			Assert.Equal(14.5m, result.Native);
		}

		[Fact]
		public void DatePartsReadWriteAndFormat()
		{
			var root = new RootContext(true);
			var date = Global(root, typeof(DateObject), "D", external: true);
			root.SetExternal("D", "2024-02-28 10:30:00.000", true);

			Bind(root, Ref("D", Prop("Day"))).Native = 29m;
			Assert.Equal("2024-02-29 10:30:00.000", date.ToString());
			Assert.Equal("Thursday", Bind(root, Ref("D", Prop("DayOfWeek"))).ToString());
			Assert.Equal("29 Feb 2024", date.ConvertTo(typeof(StringObject), new DateFormat { Manual = "dd MMM yyyy", Culture = "en-US" }).ToString());

			var later = new DateObject();
			Assert.True(later.TryParse("2024-03-01 00:00:00.000"));
			Assert.True(date.CompareTo(later, BlockCondition.Less));
			// February has no 31st: the date stays as it was.
			Assert.Throws<ArgumentOutOfRangeException>(() => Bind(root, Ref("D", Prop("Day"))).Native = 31m);
			Assert.Equal("2024-02-29 10:30:00.000", date.ToString());
		}

		[Fact]
		public void ListPropertiesAndActions()
		{
			var root = new RootContext(true);
			var group = root.RootGroup;
			var list = Global(root, ListObject.CreateType(typeof(StringObject)), "L", external: true);
			Global(root, typeof(StringObject), "Fig", external: true);
			root.SetExternal("L", "pear\napple\nfig", true);
			root.SetExternal("Fig", "FIG", true);

			var joined = Bind(root, Ref("L", Prop("Joined", ", ")));
			Assert.Equal(3m, Bind(root, Ref("L", Prop("Size"))).Native);
			Assert.Equal("pear, apple, fig", joined.Native);
			Assert.Equal("apple\nfig\npear", Bind(root, Ref("L", Prop("Sorted"))).ToString().Replace(Environment.NewLine, "\n"));
			Bind(root, Ref("L", Prop("Index", 1))).Native = "kiwi";
			Assert.Equal("pear, kiwi, fig", joined.Native);
			Assert.Equal("kiwi\nfig", Bind(root, Ref("L", Prop("Sublist", 1))).ToString().Replace(Environment.NewLine, "\n"));
			Assert.True(list.CompareTo(new StringObject { Native = "KIWI" }, BlockCondition.Contains));

			// Delete the first item, then every item equal to "FIG", then add one.
			Sequence(group,
				Action(group, ActionVerb.Delete, Ref("L", Prop("Index", 0))),
				Action(group, ActionVerb.Delete, Ref("L"), Ref("Fig")),
				Action(group, ActionVerb.New, Ref("L"), Value(typeof(StringObject), "plum")));
			Assert.Equal(ConnectorType.Output, Run(root));
			Assert.Equal("kiwi, plum", joined.Native);
		}

		[Fact]
		public void DictionaryKeysSetReadSortAndDelete()
		{
			var root = new RootContext(true);
			var group = root.RootGroup;
			var dictionary = Global(root, typeof(DictionaryObject), "Dict", external: true);
			Sequence(group,
				Action(group, ActionVerb.Set, Ref("Dict", Prop("Key", Key("pear"))), Value(typeof(NumericObject), "3")),
				Action(group, ActionVerb.Set, Ref("Dict", Prop("Key", Key("apple"))), Value(typeof(NumericObject), "1")),
				Action(group, ActionVerb.Set, Ref("Dict", Prop("Key", Key("fig"))), Value(typeof(NumericObject), "2")),
				Action(group, ActionVerb.Set, Ref("Dict", Prop("Key", Key("PEAR"))), Value(typeof(NumericObject), "4")),
				Action(group, ActionVerb.Delete, Ref("Dict", Prop("Key", Key("fig")))));
			Assert.Equal(ConnectorType.Output, Run(root));

			// Keys match ignoring case: PEAR replaced pear's value.
			Assert.Equal(2m, Bind(root, Ref("Dict", Prop("Size"))).Native);
			Assert.Equal(4m, ((BaseObject)Bind(root, Ref("Dict", Prop("Key", Key("Pear")))).Native).Native);
			Assert.Equal(1m, Bind(root, Ref("Dict", Prop("KeyIndex", Key("apple")))).Native);
			var sorted = (BaseObjectDictionaryList)Bind(root, Ref("Dict", Prop("Sorted"))).Native;
			Assert.Equal("apple", sorted.GetKey(0).Native);
			Assert.True(dictionary.CompareTo(new StringObject { Native = "apple" }, BlockCondition.Contains));
			Assert.Throws<ErrorObject.Exception>(() => Bind(root, Ref("Dict", Prop("Key", Key("fig")))).Native);
		}

		[Fact]
		public void DictionaryKeysTakenFromAReferenceKeepTheirValue()
		{
			var root = new RootContext(true);
			var group = root.RootGroup;
			Global(root, ListObject.CreateType(typeof(StringObject)), "Words", external: true);
			Global(root, typeof(DictionaryObject), "Seen", external: true);
			group.ObjectManager.Register(BaseObject.Create(typeof(NumericObject), "i", null, null));
			var iterator = Add(group, new IteratorBlock(group));
			iterator.Data[IteratorBlock.DataList] = Ref("Words");
			iterator.Data[IteratorBlock.DataIndex] = new Reference(ReferenceKind.Local, "i");
			// Seen[Words.Index(i)] = i
			var word = new Reference.Parameter(0, Ref("Words", new Reference.PathItem("Index", new Reference.Parameter(0, new Reference(ReferenceKind.Local, "i")))));
			var set = Action(group, ActionVerb.Set, Ref("Seen", Prop("Key", word)), Value(typeof(NumericObject), "\uFFFC", new Reference(ReferenceKind.Local, "i")));
			Loop(group, iterator, set);

			root.SetExternal("Words", "pear\napple\npear\nfig", true);
			Assert.Equal(ConnectorType.Output, Run(root));
			Assert.Equal(3m, Bind(root, Ref("Seen", Prop("Size"))).Native);
			Assert.Equal(2m, ((BaseObject)Bind(root, Ref("Seen", Prop("Key", Key("pear")))).Native).Native);
			Assert.Equal(1m, ((BaseObject)Bind(root, Ref("Seen", Prop("Key", Key("apple")))).Native).Native);
			Assert.Equal(3m, ((BaseObject)Bind(root, Ref("Seen", Prop("Key", Key("fig")))).Native).Native);
		}

		[Fact]
		public void XmlReadChangeWrite()
		{
			var root = new RootContext(true);
			var group = root.RootGroup;
			var xml = Global(root, typeof(XmlObject), "X", external: true);
			root.SetExternal("X", "<root a=\"1\"><item>one</item></root>", false);

			Assert.Equal("one", Bind(root, Ref("X", Prop("Elements"), Prop("Index", 0), Prop("Value"))).Native);
			Assert.Equal("1", Bind(root, Ref("X", Prop("Attributes"), Prop("Index", 0), Prop("Value"))).Native);

			// A new element gets a free name, then a value; a new attribute joins the first.
			Sequence(group,
				Action(group, ActionVerb.New, Ref("X", Prop("Elements"))),
				Action(group, ActionVerb.Set, Ref("X", Prop("Elements"), Prop("Index", 1), Prop("Value")), Value(typeof(StringObject), "two")),
				Action(group, ActionVerb.New, Ref("X", Prop("Attributes"))),
				Action(group, ActionVerb.Set, Ref("X", Prop("Name")), Value(typeof(StringObject), "top")));
			Assert.Equal(ConnectorType.Output, Run(root));
			Assert.Equal("<top a=\"1\" attr1=\"\"><item>one</item><node1>two</node1></top>", xml.ConvertTo(typeof(StringObject), new XmlFormat()).ToString());
		}

		[Fact]
		public void ZipReadChangeWrite()
		{
			var bytes = new MemoryStream();
			using (var zip = new ZipFile())
			{
				zip.AddEntry("a.txt", "alpha");
				zip.AddEntry("b.txt", "beta");
				zip.Save(bytes);
			}

			var root = new RootContext(true);
			var group = root.RootGroup;
			Global(root, typeof(ZipObject), "Z", external: true);
			var size = Global(root, typeof(NumericObject), "Size", external: true);
			var data = Global(root, typeof(DataObject), "Bytes", external: true);
			var emptied = Global(root, typeof(DataObject), "Emptied", external: true);
			((DataStream)data.Native).Write(bytes.ToArray(), 0, (int)bytes.Length);

			// Read the archive and its items; remove the first, add two, remove the last; then remove all, add one.
			Sequence(group,
				Action(group, ActionVerb.Set, Ref("Z", Prop("Data")), Ref("Bytes")),
				Action(group, ActionVerb.Set, Ref("Size"), Ref("Z", Prop("Items"), Prop("Size"))),
				Action(group, ActionVerb.Delete, Ref("Z", Prop("Items"), Prop("Index", 0))),
				Action(group, ActionVerb.New, Ref("Z", Prop("Items"))),
				Action(group, ActionVerb.New, Ref("Z", Prop("Items"))),
				Action(group, ActionVerb.Delete, Ref("Z", Prop("Items"), Prop("Index", 2))),
				Action(group, ActionVerb.Set, Ref("Bytes"), Ref("Z", Prop("Data"))),
				Action(group, ActionVerb.Delete, Ref("Z", Prop("Items"))),
				Action(group, ActionVerb.New, Ref("Z", Prop("Items"))),
				Action(group, ActionVerb.Set, Ref("Emptied"), Ref("Z", Prop("Data"))));
			Assert.Equal(ConnectorType.Output, Run(root));

			Assert.Equal(2m, size.Native);
			Func<BaseObject, string> names = archive =>
			{
				using (var zip = ZipFile.Read(new MemoryStream(((DataStream)archive.Native).ToArray())))
					return string.Join(",", new System.Collections.Generic.List<ZipEntry>(zip.Entries).ConvertAll(e => e.FileName));
			};
			Assert.Equal("b.txt,item1", string.Join(",", names(data).Split(',').OrderBy(n => n)));
			Assert.Equal("item1", names(emptied));
		}

		[Fact]
		public void FileReadChangeWrite()
		{
			string path = Path.Combine(TempFolder(), "file.txt");
			File.WriteAllText(path, "hello world");
			var root = new RootContext(true);
			var group = root.RootGroup;
			Global(root, typeof(FileObject), "F", external: true);
			var data = Global(root, typeof(DataObject), "Copy", external: true);
			using (var stream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite))
			{
				root.SetExternal("F", stream);
				Assert.Equal(11m, Bind(root, Ref("F", Prop("Size"))).Native);
				Assert.Equal(path, Bind(root, Ref("F", Prop("Path"))).Native);
				Sequence(group,
					Action(group, ActionVerb.Set, Ref("Copy"), Ref("F", Prop("Data"))),
					Action(group, ActionVerb.Set, Ref("F", Prop("Size")), Value(typeof(NumericObject), "5")));
				Assert.Equal(ConnectorType.Output, Run(root));
			}
			Assert.Equal("hello world", System.Text.Encoding.ASCII.GetString(((DataStream)data.Native).ToArray()));
			Assert.Equal("hello", File.ReadAllText(path));
		}
	}
}
