/*
 * The base of every block of a group: its connectors, its data (values, references, formats) and
 * its group. Register binds every reference found in the data to the group's objects; a block
 * with an unbound reference is invalid. XmlData saves the connectors and data, and a concrete
 * block's XmlData recreates the block by its type.
 */
using System;
using System.Xml.Serialization;
using TordeLor.Common;

namespace TordeLor.Engine
{
	public abstract class BaseBlock : ISupportXmlData
	{
		public readonly BlockConnectorCollection Connectors = new BlockConnectorCollection();

		private BlockGroup parent;
		private BlockDataCollection data = new BlockDataCollection();

		/// <summary>
		/// An empty block, filled in by its XmlData when loaded.
		/// </summary>
		protected BaseBlock() { }

		/// <summary>
		/// A new block of the group, with its input connector.
		/// </summary>
		protected BaseBlock(BlockGroup parent)
		{
			Initialize(parent);
			Connectors.Add(new Connector(this, ConnectorType.Input));
		}

		public BlockGroup Parent { get { return parent; } }

		public BlockDataCollection Data { get { return data; } }

		internal void Initialize(BlockGroup parent)
		{
			this.parent = parent;
		}

		public virtual bool IsInvalid
		{
			get { return Data.GetReferences().Exists(delegate (Reference r) { return !r.IsRegistered; }); }
		}

		public abstract Connector Run(Connector input, DebugMode debugMode);

		public abstract IXmlData Serialize();

		/// <summary>
		/// Binds the references of the block's data; false when one can't be bound.
		/// </summary>
		public virtual bool Register()
		{
			bool result = true;
			System.Collections.Generic.List<Reference> references = Data.GetReferences();
			foreach (Reference reference in references)
				reference.Group = Parent;
			foreach (Reference reference in references)
			{
				if (!reference.Register())
					result = false;
			}
			return result;
		}

		internal void ResetRunState()
		{
			FreeCachedData();
		}

		/// <summary>
		/// Drops what a run kept between calls.
		/// </summary>
		internal virtual void FreeCachedData()
		{
		}

		[Serializable]
		[XmlType("Block")]
		public abstract class XmlData : IXmlData
		{
			private Connector.XmlData[] connectors;
			private BlockXmlData data;

			public Connector.XmlData[] Connectors
			{
				get { return connectors; }
				set { connectors = value; }
			}

			public BlockXmlData Data
			{
				get { return data; }
				set { data = value; }
			}

			public static XmlData Serialize(BaseBlock block, XmlData data)
			{
				data.Connectors = new Connector.XmlData[block.Connectors.Count];
				for (int i = 0; i < block.Connectors.Count; i++)
					data.Connectors[i] = Connector.XmlData.Serialize(block.Connectors[i]);
				data.Data = (BlockXmlData)block.Data.Serialize();
				return data;
			}

			public abstract BaseBlock Deserialize(BlockGroup parent);

			/// <summary>
			/// Fills a new empty block with the saved connectors and data; connectors are linked by
			/// the group afterwards.
			/// </summary>
			protected BaseBlock Deserialize(BaseBlock block, BlockGroup parent)
			{
				block.Initialize(parent);
				if (Connectors != null)
				{
					foreach (Connector.XmlData connectorData in Connectors)
					{
						Connector connector = (Connector)connectorData.Deserialize();
						connector.SetBlock(block);
						block.Connectors.Add(connector);
					}
				}
				if (Data != null)
					block.data = (BlockDataCollection)Data.Deserialize();
				return block;
			}

			object IXmlData.Deserialize()
			{
				return Deserialize((BlockGroup)null);
			}
		}
	}
}
