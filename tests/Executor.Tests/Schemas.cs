using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using TordeLor.Common;
using TordeLor.Common.Files;
using TordeLor.Common.UI;
using TordeLor.Engine;
using TordeLor.Executor.Generic;

namespace TordeLor.Tests.Executor
{
	internal static class Schemas
	{
		/// <summary>
		/// A schema package whose root group ends in Yes when its external Limit is over 5, else No.
		/// Limit is listed among the externals without a value, so a run takes it from the properties.
		/// Its version is also keyed as the schema picker reads it (hidden-string id), so it can be marked there.
		/// </summary>
		public static string LimitCheck(string path)
		{
			return Check(path, "Limit check", typeof(NumericObject), "Limit", BlockCondition.Greater, "5");
		}

		/// <summary>
		/// A schema package whose root group ends in Yes when its external (of the type) meets the
		/// condition with the target value, else No.
		/// </summary>
		public static string Check(string path, string name, Type type, string external, BlockCondition test, string target)
		{
			PropertyMetadata.Initialize();
			var root = new RootContext(true);
			var group = root.RootGroup;
			BaseObject obj = BaseObject.Create(type, external, null, null);
			obj.Flags |= ObjectFlags.External;
			root.GlobalManager.Register(obj);
			var condition = new ConditionBlock(group);
			group.Blocks.Add(condition);
			condition.Data[ConditionBlock.DataCondition] = test;
			condition.Data[ConditionBlock.DataSource] = new Reference(ReferenceKind.Global, external);
			condition.Data[ConditionBlock.DataTargetValue] = target;
			Link(group.Blocks.Start.Connectors[ConnectorType.Output], condition.Connectors.Inputs[0]);
			Link(condition.Connectors[ConnectorType.Yes], group.Blocks.FinishBlocks[1].Connectors.Inputs[0]);
			Link(condition.Connectors[ConnectorType.No], group.Blocks.FinishBlocks[2].Connectors.Inputs[0]);
			Link(condition.Connectors[ConnectorType.Error], group.Blocks.FinishBlocks[3].Connectors.Inputs[0]);
			return Save(root, path, name, external);
		}

		/// <summary>
		/// A schema whose group block runs a library group (saved in the executor's libraries folder) on its
		/// external V, then ends in Output when V is 11, else No.
		/// </summary>
		public static string LibraryCheck(string path)
		{
			PropertyMetadata.Initialize();
			var root = new RootContext(true);
			var group = root.RootGroup;
			BaseObject v = BaseObject.Create(typeof(NumericObject), "V", null, null);
			v.Flags |= ObjectFlags.External;
			root.GlobalManager.Register(v);
			var condition = new ConditionBlock(group);
			group.Blocks.Add(condition);
			condition.Data[ConditionBlock.DataCondition] = BlockCondition.Equal;
			condition.Data[ConditionBlock.DataSource] = new Reference(ReferenceKind.Global, "V");
			condition.Data[ConditionBlock.DataTargetValue] = "11";
			Sequence(group, LibraryCall(group, new Reference(ReferenceKind.Global, "V"), Globals.DefaultLibrariesFolder), condition);
			return Save(root, path, "Library check", "V");
		}

		static string Save(RootContext root, string path, string name, string external)
		{
			var native = new MemoryStream();
			SerializerFactory.Get(typeof(RootContext.XmlData), Library.XmlTypes).Serialize(native, root.Serialize());
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (SchemaFile file = SchemaFile.Open(path))
			{
				file.UpdateMetadata(new DataCollection { { StorageFile.DataId, Guid.NewGuid().ToString() }, { StorageFile.DataName, name }, { StorageFile.DataVersion, new VersionEx { Major = 2, Minor = 3 } }, { "1566815435", new VersionEx { Major = 2, Minor = 3 } } }, null);
				file.UpdateNative(native, null);
				file.UpdateExternals(new SchemaExternals { new SchemaExternals.External { Name = external } }, null);
				file.Save();
			}
			return path;
		}
	}

	/// <summary>
	/// A component standing in for Outlook's: its properties tab edits the property Limit.
	/// </summary>
	public class LimitComponentInfo : ComponentInfo
	{
		public override string Id { get { return "Limit"; } }
		public override string Name { get { return Id; } }
		protected override Type ExecutorType { get { return typeof(GenericExecutor); } }
		public override IComponentPropertiesControl CreateControl(string iterator, Platform platform, bool combined = false) { return new LimitControl(); }
	}

	public class LimitControl : UserControl, IComponentPropertiesControl
	{
		readonly TextBox text = new TextBox { Dock = DockStyle.Top };

		public LimitControl()
		{
			Controls.Add(text);
			text.TextChanged += delegate
			{
				Properties[0]["Limit"] = text.Text;
				PropertiesChanged?.Invoke(this, EventArgs.Empty);
			};
		}

		public event EventHandler PropertiesChanged;
		public string DisplayName { get { return "Limit"; } }
		public string Description { get { return null; } }
		public string InputDescription { get; set; }
		public bool Invalid { get { return text.Text.Length == 0; } }
		public DataCollection[] Properties { get; set; }
		public string GetPropertiesDescription(DataCollection properties) { return null; }
		public void UpdateLayoutProperties(Hashtable properties) { }
		public void InitializeUI() { text.Text = Properties[0].Get<string>("Limit"); }
	}
}
