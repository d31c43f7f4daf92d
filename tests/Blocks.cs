global using static TordeLor.Tests.Blocks;

using System;
using System.IO;
using System.Linq;
using TordeLor.Common;
using TordeLor.Common.Files;
using TordeLor.Engine;

namespace TordeLor.Tests
{
	/// <summary>
	/// What the tests that build schemas in code share: values, and the joins of a group's blocks.
	/// </summary>
	internal static class Blocks
	{
		public static Resolvable Value(Type type, string format, params Reference[] references)
		{
			Resolvable value = Resolvable.Create(type);
			value.Format = format;
			if (references.Length > 0)
				value.References = references;
			return value;
		}

		public static BaseObject Global(RootContext root, Type type, string name, bool external = false)
		{
			BaseObject obj = BaseObject.Create(type, name, null, null);
			if (external)
				obj.Flags |= ObjectFlags.External;
			root.GlobalManager.Register(obj);
			return obj;
		}

		public static ActionBlock Action(BlockGroup group, ActionVerb verb, Reference target, object source = null, object format = null)
		{
			var block = new ActionBlock(group);
			group.Blocks.Add(block);
			block.Data[ActionBlock.DataVerb] = verb;
			if (target != null)
				block.Data[ActionBlock.DataTarget] = target;
			if (source != null)
				block.Data[ActionBlock.DataSource] = source;
			if (format != null)
				block.Data[ActionBlock.DataFormat] = format;
			return block;
		}

		public static void Link(Connector output, Connector input)
		{
			output.External = input;
			input.External = output;
		}

		/// <summary>
		/// The group's finish block of the Output, Yes, No or Error outcome.
		/// </summary>
		public static Connector Finish(BlockGroup group, ConnectorType type)
		{
			int index = Array.IndexOf(new[] { ConnectorType.Output, ConnectorType.Yes, ConnectorType.No, ConnectorType.Error }, type);
			return group.Blocks.FinishBlocks[index].Connectors.Inputs[0];
		}

		/// <summary>
		/// Start, then each block's Output (a function's or a condition's Yes) to the next one, the last to the
		/// Output finish (a No to the No finish), every Error to the Error finish.
		/// </summary>
		public static void Sequence(BlockGroup group, params BaseBlock[] blocks)
		{
			Connector output = group.Blocks.Start.Connectors[ConnectorType.Output];
			foreach (BaseBlock block in blocks)
			{
				Link(output, block.Connectors.Inputs[0]);
				bool yesNo = block.Connectors.Any(c => c.Type == ConnectorType.Yes);
				output = block.Connectors[yesNo ? ConnectorType.Yes : ConnectorType.Output];
				if (yesNo)
					Link(block.Connectors[ConnectorType.No], Finish(group, ConnectorType.No));
				Link(block.Connectors[ConnectorType.Error], Finish(group, ConnectorType.Error));
			}
			Link(output, Finish(group, ConnectorType.Output));
		}

		/// <summary>
		/// Start to the iterator, its Output to the body and the body's Output back to it, its End to the
		/// Output finish, every Error to the Error finish.
		/// </summary>
		public static void Loop(BlockGroup group, IteratorBlock iterator, BaseBlock body)
		{
			Link(group.Blocks.Start.Connectors[ConnectorType.Output], iterator.Connectors.Inputs[0]);
			Link(iterator.Connectors[ConnectorType.Output], body.Connectors.Inputs[0]);
			Link(body.Connectors[ConnectorType.Output], iterator.Connectors.Inputs[1]);
			Link(iterator.Connectors[ConnectorType.End], Finish(group, ConnectorType.Output));
			Link(iterator.Connectors[ConnectorType.Error], Finish(group, ConnectorType.Error));
			Link(body.Connectors[ConnectorType.Error], Finish(group, ConnectorType.Error));
		}
	
		/// <summary>
		/// A block running the group of a library (.rjl) saved in the folder, which sets the object V handed
		/// to it to V * 3 - 4. The library isn't loaded here: the program running the schema finds it there.
		/// </summary>
		public static GroupBlock LibraryCall(BlockGroup group, Reference v, string folder)
		{
			BlockGroup library = new RootContext(true).RootGroup;
			library.ObjectManager.Register(BaseObject.Create(typeof(NumericObject), "V", null, null));
			Sequence(library, Action(library, ActionVerb.Set, new Reference(ReferenceKind.Local, "V"),
				Value(typeof(NumericObject), "\uFFFC * 3 - 4", new Reference(ReferenceKind.Local, "V"))));
			var data = new MemoryStream();
			SerializerFactory.Get(typeof(BlockGroup.XmlData), Library.XmlTypes).Serialize(data, library.Serialize());
			data.Position = 0;
			Guid id = Guid.NewGuid();
			Directory.CreateDirectory(folder);
			using (LibraryFile file = LibraryFile.Open(Path.Combine(folder, id + "." + Globals.Extension.Library)))
			{
				file.UpdateMetadata(new DataCollection { { "GroupId", id } }, null);
				file.UpdateGroup(library.Id, data, null);
				file.Save();
			}
			// Its outcomes are the library group's: Output and Error.
			var call = new GroupBlock(group, id, library.Id);
			group.Blocks.Add(call);
			call.Connectors.Add(new Connector(call, ConnectorType.Output));
			call.Connectors.Add(new Connector(call, ConnectorType.Error));
			call.Data[GroupBlock.DataParameters] = new GroupParameterCollection { new FunctionBlock.Parameter("V") { Reference = v, Type = typeof(NumericObject) } };
			return call;
		}
	}
}
