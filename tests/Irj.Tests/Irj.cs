using System;
using System.Linq;
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine;
using TordeLor.Engine.Component.Outlook;
using Xunit;

namespace TordeLor.Tests.Irj
{
	/// <summary>
	/// The Outlook component loaded and initialized as the executor does, its schemas built with
	/// the engine's classes and run on a logon of this thread, whose session the native add-in's
	/// stand-in (stubs/Addin) serves the IRJ* objects on. The MAPI stand-in reads its fixture.
	/// </summary>
	internal static class Irj
	{
		public const string Store = "Personal Folders";

		static Irj()
		{
			ComponentInfo.Load();
			PropertyMetadata.Initialize();
			ComponentInfo.FindBy("Outlook").Initialize();
			OutlookExecutor.Logon.UninitializeMAPI();
		}

		/// <summary>A logon to the fixture's default profile, made the thread's Outlook logon.</summary>
		public static IOutlookLogon Logon()
		{
			var logon = new OutlookLogon();
			Assert.True(logon.Initialize("Outlook"));
			OutlookExecutor.Logon = logon;
			return logon;
		}

		public static BaseObject Global(RootContext root, Type type, string name)
		{
			BaseObject obj = BaseObject.Create(type, name, null, null);
			obj.Flags |= ObjectFlags.External;
			root.GlobalManager.Register(obj);
			return obj;
		}

		/// <summary>A path item; "Name:3" is a list's item at index 3, "Name=True" a property with a boolean parameter.</summary>
		public static Reference Ref(string name, params string[] path)
		{
			return new Reference(ReferenceKind.Global, name, path.Select(p =>
				p.Contains(':') ? new Reference.PathItem(ListObject.PropertyIndex, new Reference.Parameter(0, p.Split(':')[1], typeof(NumericObject)))
				: p.Contains('=') ? new Reference.PathItem(p.Split('=')[0], new Reference.Parameter(0, p.Split('=')[1], typeof(BooleanObject)))
				: new Reference.PathItem(p)).ToArray());
		}

		public static ActionBlock Set(BlockGroup group, Reference target, object source)
		{
			return Action(group, ActionVerb.Set, target, source);
		}

		public static ActionBlock Set(BlockGroup group, Reference target, string text)
		{
			return Action(group, ActionVerb.Set, target, Value(typeof(StringObject), text));
		}

		/// <summary>Links output to the blocks one after another; gives the last one's output; errors end in Error.</summary>
		public static Connector Chain(BlockGroup group, Connector output, params BaseBlock[] blocks)
		{
			foreach (BaseBlock block in blocks)
			{
				Link(output, block.Connectors.Inputs[0]);
				output = block.Connectors[ConnectorType.Output];
				Link(block.Connectors[ConnectorType.Error], Finish(group, ConnectorType.Error));
			}
			return output;
		}

		public static ConnectorType Run(RootContext root)
		{
			Assert.True(root.Register());
			Assert.False(root.IsInvalid);
			return root.Run(RunGroup.Root, LoggingLevel.None);
		}
	}
}
