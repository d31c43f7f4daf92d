/*
 * The node behind an XmlObject: reading one from XML text (the root element, its attributes, its
 * child elements, and its text when it has no child elements) and writing it back as XML text.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace TordeLor.Engine
{
    public partial class XmlObject
    {
        private sealed partial class Node
        {
            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            public string Value
            {
                get { return value; }
                set { this.value = value; }
            }

            public List<Node> Elements
            {
                get { return elements; }
                set { elements = value; }
            }

            public List<XmlAttributeObject.AttributeData> Attributes
            {
                get { return attributes; }
                set { attributes = value; }
            }

            /// <summary>
            /// Takes the root element of the text; false, with the node unchanged, when the text is
            /// not XML.
            /// </summary>
            public bool TryParse(string text)
            {
                XmlDocument document = new XmlDocument();
                try
                {
                    document.LoadXml(text);
                }
                catch (XmlException)
                {
                    return false;
                }
                Read(document.DocumentElement);
                return true;
            }

            private void Read(XmlElement element)
            {
                name = element.Name;
                attributes = null;
                foreach (XmlAttribute attribute in element.Attributes)
                {
                    if (attributes == null)
                        attributes = new List<XmlAttributeObject.AttributeData>();
                    attributes.Add(new XmlAttributeObject.AttributeData(attribute.Name, attribute.Value));
                }

                elements = null;
                foreach (XmlNode child in element.ChildNodes)
                {
                    if (child is XmlElement)
                    {
                        if (elements == null)
                            elements = new List<Node>();
                        Node node = new Node();
                        node.Read((XmlElement)child);
                        elements.Add(node);
                    }
                }
                value = elements == null ? element.InnerText : null;
            }

            public string ToXml(bool declaration, bool indentation)
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.OmitXmlDeclaration = !declaration;
                settings.Indent = indentation;
                using (StringWriter text = new StringWriter())
                {
                    using (XmlWriter writer = XmlWriter.Create(text, settings))
                        Write(writer);
                    return text.ToString();
                }
            }

            private void Write(XmlWriter writer)
            {
                writer.WriteStartElement(name);
                if (attributes != null)
                {
                    foreach (XmlAttributeObject.AttributeData attribute in attributes)
                        writer.WriteAttributeString(attribute.Name, attribute.Value);
                }
                if (elements != null)
                {
                    foreach (Node element in elements)
                        element.Write(writer);
                }
                else if (!string.IsNullOrEmpty(value))
                    writer.WriteString(value);
                writer.WriteEndElement();
            }
        }
    }
}
