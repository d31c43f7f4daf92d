/*
 * Stores a block's function parameters keyed by Id, gathers the references they use, and converts
 * them to and from an XML list. KeyedCollection rejects a second parameter with the same Id. Empty
 * collections are saved as null and loaded back as null, which FunctionBlock treats the same as
 * having no parameters.
 */
namespace TordeLor.Engine;

public class FunctionParameterCollection :
        System.Collections.ObjectModel.KeyedCollection<string, FunctionBlock.Parameter>,
        TordeLor.Common.ISupportXmlData, ISupportReferences
{
    /// <summary>
    /// KeyedCollection's lookup Dictionary can be null before any item is added, so this checks for
    /// that and returns null for an unknown id instead of throwing.
    /// </summary>
    public FunctionBlock.Parameter? Get(string id)
    {
        FunctionBlock.Parameter? value = null;

        if (this.Dictionary != null)
        {
            this.Dictionary.TryGetValue(id, out value);
        }

        return value;
    }

    public System.Collections.Generic.List<Reference> GetReferences()
    {
        System.Collections.Generic.List<Reference> references = [];

        foreach (FunctionBlock.Parameter parameter in this)
        {
            references.AddRange(parameter.GetReferences());
        }

        return references;
    }

    public TordeLor.Common.IXmlData Serialize()
    {
        return XmlData.Serialize(this);
    }

    protected override string GetKeyForItem(FunctionBlock.Parameter item)
    {
        return item.Id;
    }

    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute("FunctionParameters")]
    public class XmlData : System.Collections.Generic.List<FunctionBlock.Parameter.XmlData>, TordeLor.Common.IXmlData
    {
        public static XmlData? Serialize(FunctionParameterCollection? parameters)
        {
            if (parameters != null)
            {
                XmlData data = [];

                foreach (FunctionBlock.Parameter parameter in parameters)
                {
                    data.Add(FunctionBlock.Parameter.XmlData.Serialize(parameter));
                }

                // An empty collection yields null, so nothing is written for it.
                return data.Count <= 0 ? null : data;
            }

            return null;
        }

        public object? Deserialize()
        {
            if (this.Count > 0)
            {
                FunctionParameterCollection parameters = [];

                foreach (FunctionBlock.Parameter.XmlData parameter in this)
                {
                    // Add throws if two saved parameters share an Id.
                    parameters.Add((FunctionBlock.Parameter)parameter.Deserialize());
                }

                return parameters;
            }

            return null;
        }
    }
}
