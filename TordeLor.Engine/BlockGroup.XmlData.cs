using TordeLor.Common;

namespace TordeLor.Engine
{
    public partial class BlockGroup
    {
        public partial class XmlData
        {
            /// <summary>
            /// A group belonging to no root, as a library package stores it.
            /// </summary>
            object IXmlData.Deserialize()
            {
                return Deserialize((RootContext)null);
            }
        }
    }
}
