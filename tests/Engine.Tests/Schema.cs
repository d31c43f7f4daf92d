using System;
using System.IO;
using System.Linq;
using TordeLor.Common;
using TordeLor.Engine;
using Xunit;

namespace TordeLor.Tests.Engine
{
	/// <summary>
	/// Builds schemas in code through the engine's own classes.
	/// </summary>
	internal static class Schema
	{
		public static Reference Ref(string name, params Reference.PathItem[] path)
		{
			return new Reference(ReferenceKind.Global, name, path);
		}

		/// <summary>
		/// A property with literal parameters: numbers, texts, or dictionary keys made by Key.
		/// </summary>
		public static Reference.PathItem Prop(string name, params object[] literals)
		{
			return new Reference.PathItem(name, literals.Select((v, i) => v is Reference.Parameter ? (Reference.Parameter)v
				: new Reference.Parameter(i, v.ToString(), v is int ? typeof(NumericObject) : typeof(StringObject))).ToArray());
		}

		public static Reference.Parameter Key(string text)
		{
			return new Reference.Parameter(0, "VT_BSTR:" + text, typeof(VariantObject));
		}

		public static T Add<T>(BlockGroup group, T block) where T : BaseBlock
		{
			group.Blocks.Add(block);
			return block;
		}

		public static ConnectorType Run(RootContext root)
		{
			Assert.True(root.Register());
			Assert.False(root.IsInvalid);
			return root.Run(RunGroup.Root, LoggingLevel.None);
		}

		/// <summary>
		/// Binds a reference to the root group's objects, as a block registering it does.
		/// </summary>
		public static BaseObject Bind(RootContext root, Reference reference)
		{
			var block = new ActionBlock(root.RootGroup);
			block.Data[ActionBlock.DataTarget] = reference;
			Assert.True(block.Register());
			return reference.Value;
		}

		public static string Save(RootContext root)
		{
			var serializer = SerializerFactory.Get(typeof(RootContext.XmlData), Library.XmlTypes);
			var stream = new MemoryStream();
			serializer.Serialize(stream, root.Serialize());
			return System.Text.Encoding.UTF8.GetString(stream.ToArray());
		}

		public static RootContext Load(string xml)
		{
			return RootContext.Deserialize(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)));
		}

		public static string TempFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "EngineTests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}
	}
}
