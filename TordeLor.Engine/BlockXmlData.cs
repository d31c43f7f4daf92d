using System;
using TordeLor.Common;

namespace TordeLor.Engine
{
    /// <summary>
    /// Represents a collection of block data.
    /// </summary>
    [Serializable]
    public class BlockXmlData : XmlDataCollection
    {
        /// <summary>
        /// Creates an instance of the <see cref="DataCollection"/> class.
        /// </summary>
        /// <returns>Data collection that was created.</returns>
        protected override DataCollection CreateData()
        {
            return new BlockDataCollection();
        }
    }
}
