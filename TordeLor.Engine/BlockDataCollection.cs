/*
 * Extends the shared data collection so that a block's stored values can report references:
 * GetReferences walks every value and concatenates the references of those implementing
 * ISupportReferences, skipping the rest, while CreateXmlData supplies the block-specific XML form.
 */
using System.Collections.Generic;
using TordeLor.Common;

namespace TordeLor.Engine
{
    public class BlockDataCollection : Common.DataCollection, ISupportReferences
    {
        public List<Reference> GetReferences()
        {
            List<Reference> references = new List<Reference>();
            foreach (object value in base.Values)
            {
                ISupportReferences supportReferences = value as ISupportReferences;
                if (supportReferences != null)
                {
                    references.AddRange(supportReferences.GetReferences());
                }
            }
            return references;
        }

        public override XmlDataCollection CreateXmlData()
        {
            return new BlockXmlData();
        }
    }
}
