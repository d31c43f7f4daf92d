using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Common.Files;
using TordeLor.Component.Outlook.Native;
using TordeLor.Component.Outlook.Properties;
using TordeLor.Engine;
using TordeLor.Engine.Component.Outlook;
using Xunit;

namespace TordeLor.Tests.Addin
{
	/// <summary>
	/// The add-in's automatic runs through the host example: groups with triggers saved where the
	/// add-in reads its groups, each rule's runs written to the add-in's log, and the host kept going
	/// (its options window open) while the steps call the setup object as Outlook would.
	/// </summary>
	internal static class Auto
	{
		public static readonly string Home = Addin.NewFolder();

		static Auto()
		{
			ComponentInfo.Load();
			PropertyMetadata.Initialize();
		}

		/// <summary>
		/// A schema over messages that files its input under the category its rule names; its root id
		/// tells its runs in the log.
		/// </summary>
		public static (string path, Guid id) Schema(string name)
		{
			var root = new RootContext(true);
			foreach (var (external, type) in new[] { ("Input", typeof(OutlookMessageObject)), ("Category", typeof(StringObject)) })
			{
				BaseObject obj = BaseObject.Create(type, external, null, null);
				obj.Flags |= ObjectFlags.External;
				root.GlobalManager.Register(obj);
			}
			BlockGroup group = root.RootGroup;
			var action = new ActionBlock(group);
			group.Blocks.Add(action);
			Resolvable category = Resolvable.Create(typeof(StringObject));
			category.Format = Resolvable.ReferenceMarker.ToString();
			category.References = new[] { new Reference(ReferenceKind.Global, "Category", new Reference.PathItem[0]) };
			action.Data[ActionBlock.DataVerb] = ActionVerb.New;
			action.Data[ActionBlock.DataTarget] = new Reference(ReferenceKind.Global, "Input", new[] { new Reference.PathItem("Categories") });
			action.Data[ActionBlock.DataSource] = category;
			Link(group.Blocks.Start.Connectors[ConnectorType.Output], action.Connectors.Inputs[0]);
			Link(action.Connectors[ConnectorType.Output], group.Blocks.FinishBlocks[0].Connectors.Inputs[0]);
			Link(action.Connectors[ConnectorType.Error], group.Blocks.FinishBlocks[3].Connectors.Inputs[0]);

			var native = new MemoryStream();
			SerializerFactory.Get(typeof(RootContext.XmlData), Library.XmlTypes).Serialize(native, root.Serialize());
			VersionEx version;
			VersionEx.TryParse(Globals.ProductVersion, out version);
			string path = Path.Combine(Home, name + "." + Globals.Extension.Schema);
			using (SchemaFile file = SchemaFile.Open(path))
			{
				file.UpdateMetadata(new DataCollection { { StorageFile.DataId, Guid.NewGuid().ToString() }, { StorageFile.DataName, name },
					{ StorageFile.DataVersion, version }, { SchemaFile.DataInput, typeof(OutlookMessageObject).Name } }, null);
				native.Position = 0;
				file.UpdateNative(native, null);
				file.UpdateExternals(new SchemaExternals { new SchemaExternals.External { Name = "Input" }, new SchemaExternals.External { Name = "Category" } }, null);
				file.Save();
			}
			return (path, group.Id);
		}

		/// <summary>
		/// Saves an automatic group of one rule (the schema over the folder, its category the
		/// group's name, its runs logged) with the trigger, and the settings that open the log.
		/// </summary>
		public static void Group(string settings, IOutlookLogon logon, string name, string schema, string folder, IOutlookTrigger trigger)
		{
			var rule = new OutlookRule(logon) { Schema = schema, LoggingLevel = LoggingLevel.Debug };
			rule.Folders = OutlookItemsConverter.CreateItemsFromStrings(logon, new[] { folder }, false);
			rule.Externals.Find("Category").Value = name;
			var group = new OutlookGroup(logon, name);
			group.Rules.Add(rule);
			group.Triggers.Add(trigger);
			group.Save(settings + "-2085467940Outlook\\-2085456785\\" + group.Id.ToString("B"));
			new ExecutionSettings { LogFolder = Home, LogMode = Tracer.Mode.OverWrite }.Save(settings);
		}

		/// <summary>How many times the schema of the root id ran, as the add-in's log has it so far.</summary>
		public static int Runs(Guid schema)
		{
			string log = Path.Combine(Home, ResourceStrings(-2085464351));
			if (!File.Exists(log))
				return 0;
			using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
				return Regex.Matches(reader.ReadToEnd(), "Beginning run of group Root of schema " + schema).Count;
		}

		static string ResourceStrings(int id)
		{
			return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>The setup object of the host's add-in, once its options window is open.</summary>
		public static IOutlookNativeSetup Setup()
		{
			Form options = Forms.Dialog("OptionsForm");
			return options == null ? null : Forms.Field<IOutlookNativeSetup>(options, "manager");
		}

		public static OutlookLogon Logon()
		{
			var logon = new OutlookLogon();
			Assert.True(logon.Initialize("Outlook"));
			return logon;
		}

		public static IOutlookFolderInfo Folder(IOutlookLogon logon, params string[] path)
		{
			return logon.FolderLoader.GetFolderFromPath(new[] { "Personal Folders" }.Concat(path).ToArray(), null, false);
		}

		public static string Subject(IOutlookItem item)
		{
			return item.Properties.GetString(0x0037001F);
		}
	}
}
