/*
 * Runs a counting loop block that hands out one index per call: the first call (any input other
 * than Next) sets the start position, and each later Next call moves on by Step until the range
 * ends. The end is judged from the List size or the Count value, and the current position is kept
 * in a field between calls. Each call returns the Output connector and writes the position into
 * the Index reference; on the call that finds the range done it returns End and clears the
 * position.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml.Serialization;
using TordeLor.Common;

namespace TordeLor.Engine
{
	public class IteratorBlock : BaseBlock
	{
		public const string DataList = "List";
		public const string DataIndex = "Index";
		public const string DataStartIndex = "StartIndex";
		public const string DataCount = "Count";
		public const string DataStep = "Step";

		int? currentIndex;
		int startIndex;

		public IteratorBlock() { }

		/// <summary>
		/// Next is the second input, where the loop's body comes back for the next item.
		/// </summary>
		public IteratorBlock(BlockGroup parent) : base(parent)
		{
			Connectors.Add(new Connector(this, ConnectorType.Next));
			Connectors.Add(new Connector(this, ConnectorType.Output));
			Connectors.Add(new Connector(this, ConnectorType.End));
			Connectors.Add(new Connector(this, ConnectorType.Error));
		}

		/// <summary>
		/// Invalid whenever any connector other than Error is left without an External link, since
		/// the loop must be able to reach both its Output and its End.
		/// </summary>
		public override bool IsInvalid { get { return Utilities.Contains<Connector>(Connectors, con => con.Type != ConnectorType.Error && con.External == null) ? true : base.IsInvalid; } }

		/// <summary>
		/// With a 5-item list, step 1 and no StartIndex, the calls yield Index 0 to 4 and then End.
		/// With step -1 the start becomes 4, and the loop yields 4 to 0, ending at -1 because -1
		/// &lt;= 4 - 5.
		/// </summary>
		public override Connector Run(Connector input, DebugMode debugMode)
		{
			// A Next input is only accepted while a loop is running; once End has cleared the
			// position, the block must be re-entered through another input.
			if (!currentIndex.HasValue && input.Type == ConnectorType.Next)
				throw new Exception("Illegal input repetition.");

			Reference refList = Data.Get<Reference>(DataList);
			ICollection list = null;
			if (refList != null)
				list = (ICollection)refList.Value.Native;

			int count = -1;
			Resolvable resolvableCount = Data.Get<Resolvable>(DataCount);
			if (resolvableCount != null) {
				count = (int)(decimal)resolvableCount.Resolve().Native;
				// A Count above the list size, or a Count of -1, is clamped to the list size.
				if (list != null && (count > list.Count || count == -1))
					count = list.Count;
			} else {
				if (list != null)
					count = list.Count;
			}

			int step = 1;
			resolvableCount = Data.Get<Resolvable>(DataStep);
			if (resolvableCount != null)
				step = (int)(decimal)resolvableCount.Resolve().Native;

			if (input.Type != ConnectorType.Next) {
				startIndex = 0;
				resolvableCount = Data.Get<Resolvable>(DataStartIndex);
				if (resolvableCount != null)
					startIndex = (int)(decimal)resolvableCount.Resolve().Native;
				else if (step < 0 && count > 0)
					startIndex = (list != null ? list.Count : count) - 1;

				currentIndex = startIndex;
			}

			// For forward loops Count becomes the number of remaining items, so with StartIndex 2
			// on 5 items the loop ends at 5.
			if (count > 0 && step >= 0)
				count = Math.Max(0, count - startIndex);

			ConnectorType ct = ConnectorType.Output;
			if (count > 0) {
				if (step >= 0) {
					if (currentIndex >= startIndex + count)
						ct = ConnectorType.End;
				} else {
					if (currentIndex <= startIndex - count || (list != null && currentIndex < 0))
						ct = ConnectorType.End;
				}
			} else if (count == 0)
				ct = ConnectorType.End;

			if (ct == ConnectorType.Output) {
				Reference refIndex = Data.Get<Reference>(DataIndex);
				if (refIndex != null)
					refIndex.Value.Native = (decimal)currentIndex.Value;
				currentIndex += step;
			} else
				currentIndex = null;

			return Connectors[ct];
		}

		public override IXmlData Serialize() { return IteratorBlock.XmlData.Serialize(this, new IteratorBlock.XmlData()); }

		[Serializable()]
		[XmlType("IteratorBlock")]
		public class XmlData : BaseBlock.XmlData
		{
			public override BaseBlock Deserialize(BlockGroup parent) { return Deserialize(new IteratorBlock(), parent); }
		}
	}
}
