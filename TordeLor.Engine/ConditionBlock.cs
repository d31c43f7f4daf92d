/*
 * Routes execution to the Yes, No or Error connector by testing a source reference against its
 * configured condition: blank, true, or a comparison with a literal value, a regular expression, a
 * resolvable expression or another reference. IsInvalid checks that configuration before running.
 * Run evaluates it and caches a parsed comparison target across calls, which FreeCachedData drops.
 * Serialization goes through the nested XmlData type, which recreates the block by its concrete
 * type.
 */
using System;
using TordeLor.Common;
using System.Xml.Serialization;

namespace TordeLor.Engine
{
	/// <summary>
	/// Defines a block that checks whether a relationship holds.
	/// </summary>
	public class ConditionBlock : BaseBlock
	{
		#region XML serialization

		/// <summary>
		/// Provides an XML-serializable representation of a <see cref="ConditionBlock"/>.
		/// </summary>
		/// <remarks>This class exists because a <see cref="BaseBlock"/> cannot be serialized without knowing the exact type. The
		/// serialization framework of this application thus designates a <see cref="ConditionBlock"/> instance by serializing
		/// an instance of this class instead.</remarks>
		[Serializable]
		[XmlType("ConditionBlock")]
		public new class XmlData : BaseBlock.XmlData
		{
			/// <summary>
			/// Deserializes a serialized block.
			/// </summary>
			/// <param name="parent">The block-group the new block should belongs to.</param>
			/// <returns>Returns the deserialized block.</returns>
			/// <remarks>This method invokes the <see cref="BaseBlock.XmlData.Deserialize(BaseBlock,BlockGroup)"/> method.</remarks>
			public override BaseBlock Deserialize(BlockGroup parent)
			{
				return Deserialize(new ConditionBlock(), parent);
			}
		}

		#endregion

		#region Data names

		/// <summary>
		/// Identifies the <see cref="BlockDataCollection">block's data entry</see> for the <see cref="BlockCondition">condition</see>.
		/// </summary>
		public const string DataCondition = "Condition";

		/// <summary>
		/// Identifies the <see cref="BlockDataCollection">block's data entry</see> for the source value the condition is based on.
		/// </summary>
		public const string DataSource = "Source";

		/// <summary>
		/// Identifies the <see cref="BlockDataCollection">block's data entry</see> for the target value the source value is compared with.
		/// </summary>
		public const string DataTargetValue = "TargetValue";

		/// <summary>
		/// Identifies the <see cref="BlockDataCollection">block's data entry</see> for the target reference the source value is compared with.
		/// </summary>
		public const string DataTargetReference = "TargetReference";

		#endregion

		#region Fields

		/// <summary>
		/// Target parsed from a literal or restored from stored data on the first Run; later runs
		/// reuse it until FreeCachedData clears it.
		/// </summary>
		private BaseObject preparedCompareTarget;

		#endregion

		#region Constructors

		public ConditionBlock() { }

		public ConditionBlock(BlockGroup parent) : base(parent)
		{
			Connectors.Add(new Connector(this, ConnectorType.Yes));
			Connectors.Add(new Connector(this, ConnectorType.No));
			Connectors.Add(new Connector(this, ConnectorType.Error));
		}

		#endregion

		#region Properties

		/// <inheritdoc/>
		public override bool IsInvalid
		{
			get
			{
				if (!Data.ContainsKey(DataCondition))
					return true;

				switch ((BlockCondition)Data[DataCondition])
				{
					case BlockCondition.Equal:
					case BlockCondition.Less:
					case BlockCondition.Greater:
						// Comparison conditions need a target: a present reference entry must be
						// non-null, and without one a target value entry must exist. Other
						// conditions skip this check.
						if (Data.ContainsKey(DataTargetReference))
						{
							if (Data[DataTargetReference] == null)
								return true;
						}
						else if (!Data.ContainsKey(DataTargetValue))
							return true;
						break;
				}

				// Every non-error connector must be linked; the error connector may be left open.
				if (Utilities.Contains<Connector>(Connectors, c => c.Type != ConnectorType.Error && c.External == null))
					return true;

				return base.IsInvalid;
			}
		}

		#endregion

		#region BaseBlock overrides

		/// <inheritdoc/>
		public override IXmlData Serialize()
		{
			return XmlData.Serialize(this, new XmlData());
		}

		/// <inheritdoc/>
		public override Connector Run(Connector input, DebugMode debugMode)
		{
			BlockCondition condition = (BlockCondition)Data[DataCondition];
			Parent.Root.PreventCollectSwapWhileRunning();

			// No is the default outcome, so a failed test needs no assignment.
			ConnectorType type = ConnectorType.No;

			Reference source = (Reference)Data[DataSource];
			try
			{
				if (condition == BlockCondition.Empty)
				{
					if (source.Value.IsEmpty)
						type = ConnectorType.Yes;
				}
				else if (condition == BlockCondition.True)
				{
					if ((bool)source.Value.Native)
						type = ConnectorType.Yes;
				}
				else
				{
					object targetValue = Data.Get<object>(DataTargetValue);
					if (targetValue != null)
					{
						// A regular expression target requires the source's native value to be a
						// string.
						if (targetValue is RegularExpression)
						{
							if (((RegularExpression)targetValue).IsMatch((string)source.Value.Native))
								type = ConnectorType.Yes;
						}
						else
						{
							BaseObject obj;
							// Resolvable targets are resolved on every run and never cached. Only
							// a parsed literal or restored data collection is stored, created with
							// the source's own type so both sides compare as the same kind.
							if (preparedCompareTarget != null)
								obj = preparedCompareTarget;
							else if (targetValue is Resolvable)
								obj = ((Resolvable)targetValue).Resolve();
							else
							{
								obj = BaseObject.Create(source.Value.GetType(), null, null, null);
								if (targetValue is BlockDataCollection)
									obj.Restore((BlockDataCollection)targetValue);
								else
									obj.Parse((string)targetValue);
								preparedCompareTarget = obj;
							}

							if (source.Value.CompareTo(obj, condition))
								type = ConnectorType.Yes;
						}
					}
					else if (source.Value.CompareTo(Data.Get<Reference>(DataTargetReference).Value, condition))
						type = ConnectorType.Yes;
				}
			}
			catch (ErrorObject.Exception ex)
			{
				// In case the comparison failed (e.g. if the objects cannot be compared), returns an error connector.
				Parent.Root.LastError.Native = ex;
				// The exception is kept in the root's LastError, and the Error connector is
				// returned instead of No.
				type = ConnectorType.Error;
			}

			return Connectors[type];
		}

		internal override void FreeCachedData()
		{
			base.FreeCachedData();
			// Clearing the cache makes the next Run build the comparison target again from the
			// stored target value.
			preparedCompareTarget = null;
		}

		#endregion
	}
}
