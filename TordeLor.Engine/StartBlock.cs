/*
 * A start block that counts as invalid while any non-error connector lacks an external link, and
 * whose run ignores its input and hands control to its Output connector.
 */
using System;
using System.Xml.Serialization;

namespace TordeLor.Engine
{
	public class StartBlock : BaseBlock
	{
		public StartBlock() { }

		/// <summary>
		/// A start block has no input, only the Output connector the run leaves by.
		/// </summary>
		public StartBlock(BlockGroup group)
		{
			this.Initialize(group);
			this.Connectors.Add(new Connector(this, ConnectorType.Output));
		}

		public override bool IsInvalid
		{
			get
			{
				foreach (Connector connector in this.Connectors)
				{
					if (connector.Type != ConnectorType.Error 
						&& connector.External == null)
					{
						return true;
					}
				}
				return base.IsInvalid;
			}
		}
		
		public override TordeLor.Common.IXmlData Serialize() { return BaseBlock.XmlData.Serialize(this, new StartBlock.XmlData()); }

		public override Connector Run(Connector input, DebugMode debugMode)
		{
			return this.Connectors[ConnectorType.Output];
		}

		[System.Xml.Serialization.XmlType("StartBlock")]
		public class XmlData : BaseBlock.XmlData
		{
			public override BaseBlock Deserialize(BlockGroup parent)
			{
				return this.Deserialize(new StartBlock(), parent);
			}
		}
	}
}
