using System;
using System.IO;
using System.Text.RegularExpressions;
using TordeLor.Common;
using TordeLor.Common.Files;
using TordeLor.Engine;
using Xunit;
using static TordeLor.Tests.Engine.Schema;

namespace TordeLor.Tests.Engine
{
	public class SchemaTests
	{
		static SchemaTests()
		{
			PropertyMetadata.Initialize();
		}

		private sealed class Executor : ComponentExecutor
		{
			public override void Run() { }
			public void Set(RootContext root, SchemaExternals externals) { SetExternals(root, externals, null); }
		}

		/// <summary>
		/// Start → Condition (Limit &gt; 5) → Yes/No finish, the limit given as an external.
		/// </summary>
		private static RootContext ConditionSchema()
		{
			var root = new RootContext(true);
			var group = root.RootGroup;
			Global(root, typeof(NumericObject), "Limit", external: true);
			var condition = Add(group, new ConditionBlock(group));
			condition.Data[ConditionBlock.DataCondition] = BlockCondition.Greater;
			condition.Data[ConditionBlock.DataSource] = Ref("Limit");
			condition.Data[ConditionBlock.DataTargetValue] = "5";
			Link(group.Blocks.Start.Connectors[ConnectorType.Output], condition.Connectors.Inputs[0]);
			Link(condition.Connectors[ConnectorType.Yes], Finish(group, ConnectorType.Yes));
			Link(condition.Connectors[ConnectorType.No], Finish(group, ConnectorType.No));
			Link(condition.Connectors[ConnectorType.Error], Finish(group, ConnectorType.Error));
			return root;
		}

		private static ConnectorType RunWith(RootContext root, string limit)
		{
			var executor = new Executor();
			executor.Initialize(null, null, null, null, null, false);
			executor.Set(root, new SchemaExternals { new SchemaExternals.External { Name = "Limit", Value = limit } });
			return Run(root);
		}

		[Fact]
		public void ConditionTakesTheBranchTheExternalGives()
		{
			var root = ConditionSchema();
			Assert.Equal(ConnectorType.Yes, RunWith(root, "7"));
			Assert.Equal(ConnectorType.No, RunWith(root, "3"));
		}

		[Fact]
		public void IteratorRunsAnActionPerItem()
		{
			var root = new RootContext(true);
			var group = root.RootGroup;
			Global(root, ListObject.CreateType(typeof(NumericObject)), "Items", external: true);
			// Externals keep their value after the run, which clears the other objects.
			var sum = Global(root, typeof(NumericObject), "Sum", external: true);
			group.ObjectManager.Register(BaseObject.Create(typeof(NumericObject), "i", null, null));
			var index = new Reference(ReferenceKind.Local, "i");

			var iterator = Add(group, new IteratorBlock(group));
			iterator.Data[IteratorBlock.DataList] = Ref("Items");
			iterator.Data[IteratorBlock.DataIndex] = index;
			iterator.Data[IteratorBlock.DataStartIndex] = Value(typeof(NumericObject), "1");
			iterator.Data[IteratorBlock.DataStep] = Value(typeof(NumericObject), "2");
			var item = Ref("Items", new Reference.PathItem("Index", new Reference.Parameter(0, new Reference(ReferenceKind.Local, "i"))));
			var add = Action(group, ActionVerb.Set, Ref("Sum"), Value(typeof(NumericObject), "\uFFFC + \uFFFC", Ref("Sum"), item));

			Loop(group, iterator, add);

			root.SetExternal("Items", "10\n20\n30\n40\n50", true);
			Assert.Equal(ConnectorType.Output, Run(root));
			// Items 1 and 3: step 2 from index 1.
			Assert.Equal(60m, sum.Native);
			// A start past the last item ends the loop at once.
			iterator.Data[IteratorBlock.DataStartIndex] = Value(typeof(NumericObject), "7");
			Assert.Equal(ConnectorType.Output, Run(root));
			Assert.Equal(60m, sum.Native);
			// Backwards from index 2, the loop stops after the first item.
			iterator.Data[IteratorBlock.DataStartIndex] = Value(typeof(NumericObject), "2");
			iterator.Data[IteratorBlock.DataStep] = Value(typeof(NumericObject), "-1");
			Assert.Equal(ConnectorType.Output, Run(root));
			Assert.Equal(120m, sum.Native);
		}
	
		[Fact]
		public void StringFormatsTakeReferencesAndRegularExpressions()
		{
			var root = new RootContext(true);
			var group = root.RootGroup;
			Global(root, typeof(StringObject), "Name", external: true);
			Global(root, typeof(StringObject), "Domain", external: true);
			Global(root, typeof(StringObject), "Mail", external: true);
			var greeting = Global(root, typeof(StringObject), "Greeting", external: true);
			var user = Global(root, typeof(StringObject), "User", external: true);
			var format = new StringFormat
			{
				Regex = new RegularExpression("(\\w+)\\.(\\w+)@\uFFFC", RegexOptions.None, Ref("Domain")),
				Template = "\uFFFC, \uFFFC",
				Indexes = new[] { 1, 0 }
			};
			Sequence(group,
				Action(group, ActionVerb.Set, Ref("Greeting"), Value(typeof(StringObject), "Hello \uFFFC!", Ref("Name"))),
				Action(group, ActionVerb.Set, Ref("User"), Ref("Mail"), format));

			root.SetExternal("Name", "World", true);
			root.SetExternal("Domain", "example.com", true);
			root.SetExternal("Mail", "john.smith@example.org, jane.doe@example.com", true);
			Assert.Equal(ConnectorType.Output, Run(root));
			Assert.Equal("Hello World!", greeting.Native);
			Assert.Equal("doe, jane", user.Native);
		}

		[Fact]
		public void CommandLineActionRunsACommandAndWaits()
		{
			string folder = TempFolder();
			var root = new RootContext(true);
			var group = root.RootGroup;
			var run = Action(group, ActionVerb.Run, null);
			run.Data[ActionBlock.DataRunner] = Runner.CommandLine;
			run.Data[CommandLineRunner.DataCommand] = "/bin/sh";
			run.Data[CommandLineRunner.DataParameters] = "-c \"sleep 0.3; echo done > out.txt\"";
			run.Data[CommandLineRunner.DataFolder] = folder;
			run.Data[CommandLineRunner.DataAsync] = false;
			Sequence(group, run);

			Assert.Equal(ConnectorType.Output, Run(root));
			Assert.Equal("done", File.ReadAllText(Path.Combine(folder, "out.txt")).Trim());

			// A command that can't start is the run's error, logged with its braces as written.
			run.Data[CommandLineRunner.DataCommand] = Path.Combine(folder, "{missing}");
			Assert.Equal(ConnectorType.Error, root.Run(RunGroup.Root, LoggingLevel.Errors));
		}

		[Fact]
		public void LibraryGroupRunsInsideASchema()
		{
			// A library package holding one group that doubles its local "n".
			var libraryRoot = new RootContext(true);
			var doubling = libraryRoot.RootGroup;
			doubling.ObjectManager.Register(BaseObject.Create(typeof(NumericObject), "n", null, null));
			var n = new Reference(ReferenceKind.Local, "n");
			Sequence(doubling, Action(doubling, ActionVerb.Set, n, Value(typeof(NumericObject), "\uFFFC * 2", new Reference(ReferenceKind.Local, "n"))));
			var groupData = new MemoryStream();
			SerializerFactory.Get(typeof(BlockGroup.XmlData), Library.XmlTypes).Serialize(groupData, doubling.Serialize());
			groupData.Position = 0;

			Guid libraryId = Guid.NewGuid();
			Directory.CreateDirectory(Globals.DefaultLibrariesFolder);
			string fileName = Path.Combine(Globals.DefaultLibrariesFolder, libraryId + "." + Globals.Extension.Library);
			using (LibraryFile file = LibraryFile.Open(fileName))
			{
				file.UpdateMetadata(new DataCollection { { "GroupId", libraryId } }, null);
				file.UpdateGroup(doubling.Id, groupData, null);
				file.Save();
			}
			RootContext.Libraries.Load();

			var root = new RootContext(true);
			var group = root.RootGroup;
			var x = Global(root, typeof(NumericObject), "X", external: true);
			var call = Add(group, new GroupBlock(group, libraryId, doubling.Id));
			call.Data[GroupBlock.DataParameters] = new GroupParameterCollection { new FunctionBlock.Parameter("n") { Reference = Ref("X"), Type = typeof(NumericObject) } };
			Sequence(group, call);

			// Run as saved and loaded again, where registering loads the library's group.
			root = Load(Save(root));
			root.SetExternal("X", "21", true);
			Assert.Equal(ConnectorType.Output, Run(root));
			Assert.Equal(42m, root.GlobalManager.Find("X").Native);
		}

		[Fact]
		public void SavedSchemaLoadsAsTheSameGraph()
		{
			var root = new RootContext(true);
			var group = root.RootGroup;
			Global(root, typeof(NumericObject), "Count", external: true);
			Global(root, typeof(StringObject), "Text", external: true);
			Global(root, typeof(StringObject), "Digit", external: true);

			// A second group of the schema, run by a group block: In = In + 1.
			var increment = new BlockGroup(root) { Name = "Increment" };
			root.Groups.Add(increment);
			increment.ObjectManager.Register(BaseObject.Create(typeof(NumericObject), "In", null, null));
			Sequence(increment, Action(increment, ActionVerb.Set, new Reference(ReferenceKind.Local, "In"),
				Value(typeof(NumericObject), "\uFFFC + 1", new Reference(ReferenceKind.Local, "In"))));

			// Start → call → (Count < 5 ? call : set Text, then Digit from Text) → finish.
			var call = Add(group, new GroupBlock(group, increment));
			call.Data[GroupBlock.DataParameters] = new GroupParameterCollection { new FunctionBlock.Parameter("In") { Reference = Ref("Count"), Type = typeof(NumericObject) } };
			var condition = Add(group, new ConditionBlock(group));
			condition.Data[ConditionBlock.DataCondition] = BlockCondition.Less;
			condition.Data[ConditionBlock.DataSource] = Ref("Count");
			condition.Data[ConditionBlock.DataTargetValue] = "5";
			var text = Action(group, ActionVerb.Set, Ref("Text"), Value(typeof(StringObject), "n=\uFFFC", Ref("Count")));
			var digit = Action(group, ActionVerb.Set, Ref("Digit"), Ref("Text"),
				new StringFormat { Regex = new RegularExpression("n=(\\d)"), Template = "[\uFFFC]", Indexes = new[] { 0 } });
			Link(group.Blocks.Start.Connectors[ConnectorType.Output], call.Connectors.Inputs[0]);
			Link(call.Connectors[ConnectorType.Output], condition.Connectors.Inputs[0]);
			Link(call.Connectors[ConnectorType.Error], Finish(group, ConnectorType.Error));
			Link(condition.Connectors[ConnectorType.Error], Finish(group, ConnectorType.Error));
			Link(condition.Connectors[ConnectorType.Yes], call.Connectors.Inputs[0]);
			Link(condition.Connectors[ConnectorType.No], text.Connectors.Inputs[0]);
			Link(text.Connectors[ConnectorType.Output], digit.Connectors.Inputs[0]);
			Link(digit.Connectors[ConnectorType.Output], Finish(group, ConnectorType.Output));
			Link(text.Connectors[ConnectorType.Error], Finish(group, ConnectorType.Error));
			Link(digit.Connectors[ConnectorType.Error], Finish(group, ConnectorType.Error));

			string saved = Save(root);
			var loaded = Load(saved);
			Assert.Equal(saved, Save(loaded));
			foreach (var schema in new[] { root, loaded })
			{
				schema.SetExternal("Count", "2", true);
				Assert.Equal(ConnectorType.Output, Run(schema));
				Assert.Equal("[5]", schema.GlobalManager.Find("Digit").Native);
			}
		}
}
}
