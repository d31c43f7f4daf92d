global using static TordeLor.Tests.Blocks;

using System;
using System.Linq;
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
	}
}
