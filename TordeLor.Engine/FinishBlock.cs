/*
 * Ignores its input and returns one fixed output connector, whose type is kept in the block's Data
 * so it survives XML serialization; deserializing rebuilds the connector from that stored type.
 */
using System.Xml.Serialization;
using TordeLor.Common;

namespace TordeLor.Engine
{
    public partial class FinishBlock : BaseBlock
    {
        public const string DataType = "Type";
        private Connector output;

        public FinishBlock(ConnectorType type, BlockGroup group) : base(group)
        {
            // The type goes under the same Data key that XmlData.Deserialize reads back.
            Data[d.ay(-4474688)] = type;
            output = new Connector(this, type);
        }

        public override IXmlData Serialize()
        {
            return BaseBlock.XmlData.Serialize(this, new FinishBlock.XmlData());
        }

        /// <summary>
        /// Input and debug mode are unused; each call returns the same connector instance.
        /// </summary>
        public override Connector Run(Connector input, DebugMode debugMode)
        {
            return this.output;
        }

        [System.Xml.Serialization.XmlType("FinishBlock")]
        public class XmlData : BaseBlock.XmlData
        {
            public override BaseBlock Deserialize(BlockGroup parent)
            {
                FinishBlock block = new FinishBlock();
                this.Deserialize(block, parent);
                // The connector isn't serialized, so it is rebuilt only after the base Deserialize
                // has restored Data.
                block.output = new Connector(block, (ConnectorType)block.Data[d.ay(-4474688)]);
                return block;
            }
        }
    }
}
