using System;
using System.IO;
using System.Linq;
using System.Text;
using TordeLor.Common;
using TordeLor.Common.Files;
using TordeLor.Engine;
using TordeLor.Engine.Component.Outlook;

namespace TordeLor.Tests.AddinRun
{
	/// <summary>
	/// Schemas made with the engine's classes and saved as schema files with a layout: their
	/// metadata under the keys the schema picker (hidden ids) and the add-in's rules read.
	/// </summary>
	internal static class Schemas
	{
		static Schemas()
		{
			ComponentInfo.Load();
			PropertyMetadata.Initialize();
		}

		public static string NewFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "AddinRunTests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		public static void Global(RootContext root, Type type, string name)
		{
			BaseObject obj = BaseObject.Create(type, name, null, null);
			obj.Flags |= ObjectFlags.External;
			root.GlobalManager.Register(obj);
		}

		public static Reference Ref(string name, params string[] path)
		{
			return new Reference(ReferenceKind.Global, name, path.Select(p => new Reference.PathItem(p)).ToArray());
		}

		/// <summary>A text of the externals' values, each at a reference marker of the format.</summary>
		public static Resolvable Text(string format, params string[] externals)
		{
			Resolvable value = Resolvable.Create(typeof(StringObject));
			value.Format = format.Replace('#', Resolvable.ReferenceMarker);
			if (externals.Length > 0)
				value.References = externals.Select(e => Ref(e)).ToArray();
			return value;
		}

		/// <summary>Start, the actions one after the other, Output (every Error to the Error finish).</summary>
		public static void Actions(RootContext root, params (ActionVerb verb, Reference target, Resolvable source)[] actions)
		{
			BlockGroup group = root.RootGroup;
			Sequence(group, actions.Select(a => (BaseBlock)Action(group, a.verb, a.target, a.source)).ToArray());
		}

		public static string Save(RootContext root, string folder, string name, Type input, string layout)
		{
			var native = new MemoryStream();
			SerializerFactory.Get(typeof(RootContext.XmlData), Library.XmlTypes).Serialize(native, root.Serialize());
			var externals = new SchemaExternals();
			foreach (ObjectManager.Item item in root.GlobalManager)
				if ((item.Object.Flags & ObjectFlags.External) != 0)
					externals.Add(new SchemaExternals.External { Name = item.Object.Name });
			var version = new VersionEx { Major = 2, Minor = 3, Build = 1 };
			var metadata = new DataCollection
			{
				{ StorageFile.DataId, Guid.NewGuid().ToString() }, { StorageFile.DataName, name }, { StorageFile.DataVersion, version },
				{ StorageFile.DataDescription, "About " + name }, { SchemaFile.DataComponents, "Outlook" },
				{ "1566815417", name }, { "1566815435", version }, { "1566815299", "About " + name },
			};
			if (input != null)
				metadata[SchemaFile.DataInput] = input.Name;
			string path = Path.Combine(folder, name + "." + Globals.Extension.Schema);
			using (SchemaFile file = SchemaFile.Open(path))
			{
				file.UpdateMetadata(metadata, null);
				native.Position = 0;
				file.UpdateNative(native, null);
				file.UpdateExternals(externals, null);
				if (layout != null)
					file.UpdateLayout(new MemoryStream(Encoding.UTF8.GetBytes(layout)), null);
				file.Save();
			}
			return path;
		}

		/// <summary>Marks the message it is given read; no fields.</summary>
		public static string MarkRead(string folder)
		{
			var root = new RootContext(true);
			Global(root, typeof(OutlookMessageObject), "Input");
			Resolvable yes = Resolvable.Create(typeof(BooleanObject));
			yes.Format = "True";
			Actions(root, (ActionVerb.Set, Ref("Input", "IsRead"), yes));
			return Save(root, folder, "Mark read", typeof(OutlookMessageObject), null);
		}

		/// <summary>Runs once on each address it is given; no fields.</summary>
		public static string Greet(string folder)
		{
			var root = new RootContext(true);
			Global(root, typeof(OutlookAddressObject), "Input");
			Actions(root);
			return Save(root, folder, "Greet", typeof(OutlookAddressObject), null);
		}

		/// <summary>Runs once on each message it is given; a date-range field, which may stay empty.</summary>
		public static string Period(string folder)
		{
			var root = new RootContext(true);
			Global(root, typeof(OutlookMessageObject), "Input");
			Global(root, typeof(StringObject), "Period");
			Actions(root);
			return Save(root, folder, "Period", typeof(OutlookMessageObject),
				"<Layout><Control Type='DateRangeControl' FieldName='Period' Label='Period' AllowEmpty='true' /></Layout>");
		}

		/// <summary>Fails on the message it is given: it sets a value no object holds.</summary>
		public static string Fail(string folder)
		{
			var root = new RootContext(true);
			Global(root, typeof(OutlookMessageObject), "Input");
			Actions(root, (ActionVerb.Set, Ref("Nowhere"), Text("x")));
			return Save(root, folder, "Fail", typeof(OutlookMessageObject), null);
		}

		/// <summary>
		/// Sets V to 5, runs on it a library group saved in the folder's rjl (V * 3 - 4), then ends in Output
		/// when V is 11, else No; no fields.
		/// </summary>
		public static string LibraryCheck(string folder)
		{
			var root = new RootContext(true);
			BlockGroup group = root.RootGroup;
			Global(root, typeof(OutlookMessageObject), "Input");
			Global(root, typeof(NumericObject), "V");
			var set = new ActionBlock(group);
			group.Blocks.Add(set);
			set.Data[ActionBlock.DataVerb] = ActionVerb.Set;
			set.Data[ActionBlock.DataTarget] = Ref("V");
			set.Data[ActionBlock.DataSource] = Value(typeof(NumericObject), "5");
			var condition = new ConditionBlock(group);
			group.Blocks.Add(condition);
			condition.Data[ConditionBlock.DataCondition] = BlockCondition.Equal;
			condition.Data[ConditionBlock.DataSource] = Ref("V");
			condition.Data[ConditionBlock.DataTargetValue] = "11";
			Sequence(group, set, LibraryCall(group, Ref("V"), Path.Combine(folder, "rjl")), condition);
			return Save(root, folder, "Library check", typeof(OutlookMessageObject), null);
		}

		/// <summary>
		/// Tags the message it is given: a category from the categories field, and its body names
		/// the account, recipients, folder and folders chosen in the other fields.
		/// </summary>
		public static string TagMessages(string folder)
		{
			var root = new RootContext(true);
			Global(root, typeof(OutlookMessageObject), "Input");
			foreach (string name in new[] { "Account", "Recipients", "Category", "Target", "Sources" })
				Global(root, typeof(StringObject), name);
			Actions(root,
				(ActionVerb.New, Ref("Input", "Categories"), Text("#", "Category")),
				(ActionVerb.Set, Ref("Input", "BodyText"), Text("#|#|#|#", "Account", "Recipients", "Target", "Sources")));
			return Save(root, folder, "Tag messages", typeof(OutlookMessageObject),
				"<Layout>" +
				"<Control Type='Outlook.AccountsControl' FieldName='Account' Label='Account' />" +
				"<Control Type='Outlook.AddressControl' FieldName='Recipients' Label='Recipients' />" +
				"<Control Type='Outlook.CategoriesControl' FieldName='Category' Label='Category' />" +
				"<Control Type='Outlook.FolderControl' FieldName='Target' Label='Target' />" +
				"<Control Type='Outlook.FoldersControl' FieldName='Sources' Label='Sources' />" +
				"</Layout>");
		}
	}
}
