using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using TordeLor.Common;
using TordeLor.Common.Files;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine;
using TordeLor.Executor.Generic;
using Xunit;

namespace TordeLor.Tests.Outlook
{
	/// <summary>
	/// Builds Outlook schemas with the engine's classes, saves them as schema files, and runs them
	/// as the executor program's command line does: components loaded from the test's folder and
	/// initialized, the rules given to the executor core (TordeLor.Executor.Generic), or the program itself run. The MAPI
	/// stand-in reads its fixture (stubs/Mapi).
	/// </summary>
	internal static class Outlook
	{
		public const string Store = "Personal Folders";
		public static readonly string Home = Path.Combine(Path.GetTempPath(), "OutlookTests", Guid.NewGuid().ToString("N"));
		public static readonly ComponentInfo Component;

		static Outlook()
		{
			ComponentInfo.Load();
			PropertyMetadata.Initialize();
			TordeLor.Engine.Function.Initialize();
			Component = ComponentInfo.FindBy("Outlook");
			Component.Initialize();
			Assert.True(Component.IsInitialized);
			// The component keeps MAPI up on this thread; let go so that each test's logons, once
			// ended, have the stand-in read its fixture afresh.
			TordeLor.Engine.Component.Outlook.OutlookExecutor.Logon.UninitializeMAPI();
		}

		public static Function Function(string name)
		{
			return TordeLor.Engine.Function.Loaded[Component.Id][name];
		}

		public static Reference Ref(string name, params string[] path)
		{
			return new Reference(ReferenceKind.Global, name, path.Select(p => new Reference.PathItem(p)).ToArray());
		}

		/// <summary>
		/// A block of the component's function; each parameter is bound to a Reference or a
		/// Resolvable.
		/// </summary>
		public static FunctionBlock Call(BlockGroup group, string name, params (string id, object value)[] parameters)
		{
			var block = new FunctionBlock(group, Function(name));
			group.Blocks.Add(block);
			var collection = new FunctionParameterCollection();
			foreach (var (id, value) in parameters)
			{
				var parameter = new FunctionBlock.Parameter(id);
				if (value is Reference reference)
				{
					parameter.Reference = reference;
					parameter.Type = TypeOf(group.Root, reference);
				}
				else
				{
					parameter.Resolvable = (Resolvable)value;
					parameter.Type = parameter.Resolvable.Type;
				}
				collection.Add(parameter);
			}
			block.Data[FunctionBlock.DataParameters] = collection;
			return block;
		}

		public static ConditionBlock Check(BlockGroup group, Reference source, BlockCondition condition, string target)
		{
			var block = new ConditionBlock(group);
			group.Blocks.Add(block);
			block.Data[ConditionBlock.DataCondition] = condition;
			block.Data[ConditionBlock.DataSource] = source;
			block.Data[ConditionBlock.DataTargetValue] = target;
			return block;
		}

		public static Resolvable Text(string text) { return Value(typeof(StringObject), text); }
		public static Resolvable Bool(bool value) { return Value(typeof(BooleanObject), value.ToString()); }
		public static Resolvable Number(int value) { return Value(typeof(NumericObject), value.ToString()); }
		public static Resolvable Texts(params string[] texts) { return Value(ListObject.CreateType(typeof(StringObject)), string.Join("\n", texts)); }

		/// <summary>
		/// The type of the object a reference to a global reaches through its properties.
		/// </summary>
		static Type TypeOf(RootContext root, Reference reference)
		{
			Type type = root.GlobalManager.Find(reference.Name).GetType();
			foreach (Reference.PathItem item in reference.Path ?? new Reference.PathItem[0])
				type = PropertyMetadata.GetProperties(type)[item.Name].Type;
			return type;
		}

		/// <summary>
		/// Saves the schema as a package: its input (the iterator type it takes, if any) in the
		/// metadata and its externals, Input among them when it takes one.
		/// </summary>
		public static string Save(RootContext root, string name, Type input = null)
		{
			var native = new MemoryStream();
			SerializerFactory.Get(typeof(RootContext.XmlData), Library.XmlTypes).Serialize(native, root.Serialize());
			var externals = new SchemaExternals();
			foreach (ObjectManager.Item item in root.GlobalManager)
				if ((item.Object.Flags & ObjectFlags.External) != 0)
					externals.Add(new SchemaExternals.External { Name = item.Object.Name });
			var metadata = new DataCollection { { StorageFile.DataId, Guid.NewGuid().ToString() }, { StorageFile.DataName, name }, { StorageFile.DataVersion, new VersionEx() } };
			if (input != null)
				metadata[SchemaFile.DataInput] = input.Name;
			metadata[SchemaFile.DataComponents] = Component.Id;
			string path = Path.Combine(Home, name + ".rjs");
			Directory.CreateDirectory(Home);
			using (SchemaFile file = SchemaFile.Open(path))
			{
				file.UpdateMetadata(metadata, null);
				file.UpdateNative(native, null);
				file.UpdateExternals(externals, null);
				file.Save();
			}
			return path;
		}

		/// <summary>
		/// Runs the schemas as the executor does, the properties given as Name=value pairs (a list
		/// property's values comma separated); gives the info written and the error the run ended
		/// with.
		/// </summary>
		public static (List<string> info, Exception error) Run(string[] schemas, params string[] properties)
		{
			var data = new DataCollection();
			foreach (string pair in properties)
			{
				string[] parts = pair.Split(new[] { '=' }, 2);
				data[parts[0]] = parts[0] == CliTag.Object || parts[0] == CliTag.ObjectId ? (object)parts[1].Split(',') : parts[1];
			}
			var rules = schemas.Select(s =>
			{
				SchemaExternals externals;
				using (SchemaFile file = SchemaFile.Open(s))
					externals = file.ReadExternals();
				return new ExecutorRule(Guid.NewGuid(), s, externals, LoggingLevel.Errors, data);
			}).ToArray();
			var info = new List<string>();
			Exception error = null;
			var done = new ManualResetEvent(false);
			TordeLor.Executor.Generic.Executor.Initialize(e => { error = e; done.Set(); }, null, null, (text, separator) => { lock (info) info.Add(text); }, false);
			TordeLor.Executor.Generic.Executor.Run(rules, data, false);
			Assert.True(done.WaitOne(30000));
			// The run's thread clears the executor after reporting; the next run waits for it.
			while (TordeLor.Executor.Generic.Executor.IsRunning) Thread.Sleep(1);
			return (info, error);
		}

		/// <summary>
		/// Runs the executor program with the arguments; gives its exit code, output and errors.
		/// </summary>
		public static (int code, string output, string error) RunExe(params string[] args)
		{
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TordeLor.Executor.exe");
			var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
			{
				UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
			};
			using (Process process = Process.Start(start))
			{
				string output = process.StandardOutput.ReadToEnd(), error = process.StandardError.ReadToEnd();
				process.WaitForExit();
				return (process.ExitCode, output, error);
			}
		}

		public static (List<string> info, Exception error) Run(string schema, params string[] properties)
		{
			return Run(new[] { schema }, properties);
		}

		/// <summary>
		/// A logon of the test's own; while it lasts the stand-in keeps the changes runs make.
		/// </summary>
		public static OutlookLogon Logon()
		{
			var logon = new OutlookLogon();
			Assert.True(logon.Initialize("Outlook"));
			return logon;
		}

		public static IOutlookFolderInfo Folder(IOutlookLogon logon, params string[] path)
		{
			return logon.FolderLoader.GetFolderFromPath(new[] { Store }.Concat(path).ToArray(), null, false);
		}

		public static string Subject(IOutlookItem item)
		{
			return item.Properties.GetString(0x0037001F);
		}
	}
}
