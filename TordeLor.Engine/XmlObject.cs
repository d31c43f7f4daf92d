/*
 * Wraps an XML node as a Node that holds a name, a text value, a list of child Nodes and a list of
 * attribute nodes, and exposes these to the object model through static get, set and update
 * handlers. Getters read the Node from the property's Parent.Native. Setters change the parent's
 * Node in place and then assign it back to Native. Update handlers apply single list edits
 * (delete, insert, replace) straight to the Node's lists and make up unique default names when an
 * item is inserted without data. Converting to StringObject writes the node as XML text, and
 * TryParse replaces the node only when parsing succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using TordeLor.Common;

namespace TordeLor.Engine
{
    /// <summary>
    /// Represents the node of an XML document or XML string. 
    /// </summary>
    public partial class XmlObject : BaseObject
    {
        private sealed partial class Node : ICloneable
        {
            /// <summary>
            /// Child element nodes. The setters store null rather than an empty list when the node
            /// has no children, so readers must check for null.
            /// </summary>
            private List<Node> elements;
            private string name;
            /// <summary>
            /// Attribute nodes, which follow the same rule: null instead of an empty list.
            /// </summary>
            private List<XmlAttributeObject.AttributeData> attributes;
            private string value;

            /// <summary>
            /// Makes a deep copy. Child nodes and attributes are cloned one by one, so the copy
            /// shares no editable node with the original, while name and value strings are assigned
            /// directly.
            /// </summary>
            public object Clone()
            {
                Node copy = new Node();
                copy.Name = this.Name;
                copy.value = this.value;

                // A null child list stays null in the copy, which keeps the rule that null means
                // no children.
                if (elements != null)
                    copy.elements = elements.ConvertAll(n => { return (Node)n.Clone(); } );

                if (this.Attributes != null)
                    copy.Attributes = Attributes.ConvertAll(delegate(XmlAttributeObject.AttributeData attr)
                    {
                        return (XmlAttributeObject.AttributeData)attr.Clone();
                    });
                
                return copy;
            }
        }

        #region Static methods

        /// <summary>
        /// With a source object, this returns a deep clone of its Node so the new object can be
        /// edited on its own; otherwise it returns an empty Node with no name, value, children or
        /// attributes.
        /// </summary>
        private static object CreateNative(BaseObject obj)
        {
            if (obj != null)
                return ((Node)obj.Native).Clone();
            else
                return new Node();
        }

        /// <summary>
        /// Builds a fresh list of new attribute nodes copied by name and value, so editing the
        /// returned items does not change the node's own attributes. A null attribute list gives an
        /// empty list.
        /// </summary>
        private static object GetAttributes(BaseObject objProp)
        {
            IList items = (IList)ListObject.CreateNative(null);
            Node node = (Node)objProp.Parent.Native;

            if (node.Attributes != null)
            {
                foreach (XmlAttributeObject.AttributeData attribute in node.Attributes)
                {
                    items.Add(new XmlAttributeObject.AttributeData(attribute.Name, attribute.Value));
                }
            }

            return items;
        }

        /// <summary>
        /// Replaces all attributes with copies of the given items; an empty list stores null.
        /// Example: setting [a=1, b=2] on a node holding [x=9] removes x and adds new nodes a and
        /// b.
        /// </summary>
        private static void SetAttributes(BaseObject objParent, BaseObject newValue)
        {
            Node node = (Node)objParent.Native;
            IList items = (IList)newValue.Native;
            
            if (items.Count > 0)
            {
                // The existing list is reused when there is one; otherwise a list is sized to the
                // incoming count.
                if (node.Attributes != null)
                    node.Attributes.Clear();
                else
                    node.Attributes = new List<XmlAttributeObject.AttributeData>(items.Count);

                foreach (XmlAttributeObject.AttributeData attribute in items)
                {
                    node.Attributes.Add(new XmlAttributeObject.AttributeData(attribute.Name, attribute.Value));
                }
            }
            else
            {
                node.Attributes = null;
            }

            // The same Node, now changed, is handed back to the parent through its Native setter,
            // as every setter here does.
            objParent.Native = node;
        }

        /// <summary>
        /// Applies one list edit to the parent node's attributes. A null index means the whole list
        /// for Delete and the last item for Replace. On Insert, native carries the value in and may
        /// carry the created attribute back out.
        /// </summary>
        private static void UpdateAttributes(BaseObject objListProp, 
            UpdatePropertyAction action, object index, ref object native)
        {
            Node node = (Node)objListProp.Parent.Native;

            switch (action)
            {
                case UpdatePropertyAction.Delete:
                    // With an index, one attribute is removed; without one, all attributes are
                    // dropped by storing null.
                    if (index != null)
                        node.Attributes.RemoveAt((int)index);
                    else
                        node.Attributes = null;

                    break;
                case UpdatePropertyAction.Insert:
                    XmlAttributeObject.AttributeData newAttr;
                    
                    // An attribute is added only when no index is given, and then always at the
                    // end of the list.
                    if (index == null)
                    {
                        // native is read as the new attribute's value string. When it is null, the
                        // created attribute itself is passed back through native.
                        newAttr = new XmlAttributeObject.AttributeData("attr", (string)native);
                        
                        if (native == null)
                            native = newAttr;

                        // The first attribute on a node keeps the name "attr"; later ones take the
                        // first free name from attr1 upward.
                        if (node.Attributes == null)
                        {
                            node.Attributes = new List<XmlAttributeObject.AttributeData>();
                        }
                        else
                        {
                            UInt32 pos = 1;
                            string attrName;

                            // Names are compared ignoring case. Example: with attr and ATTR1
                            // present, attr1 counts as taken, pos moves to 2, and attr2 is free,
                            // so the new attribute is named attr2.
                            while (true)
                            {
                                attrName = "attr" + pos;

                                if (!node.Attributes.Exists(
                                    delegate(XmlAttributeObject.AttributeData attr)
                                    {
                                        return string.Compare(attrName, attr.Name, true) == 0;
                                    }
                                ))
                                {
                                    newAttr.Name = attrName;
                                    break;
                                }

                                pos++;
                            }
                        }
                        
                        node.Attributes.Add(newAttr);
                    }
                    break;
                case UpdatePropertyAction.Replace:
                    // A null index targets the last attribute.
                    XmlAttributeObject.AttributeData currAttr = node.Attributes[(index != null ? (int)index : node.Attributes.Count - 1)];
                    XmlAttributeObject.AttributeData updAttr = (XmlAttributeObject.AttributeData)native;

                    // The name changes only when the new name differs ignoring case, so a change
                    // of letter case alone leaves the stored name as it is. A real rename is
                    // refused if another attribute already has that name.
                    if (string.Compare(currAttr.Name, updAttr.Name, true) != 0)
                    {
                        if (node.Attributes.Exists(
                            delegate(XmlAttributeObject.AttributeData attr)
                            {
                                return string.Compare(updAttr.Name, attr.Name, true) == 0;
                            }))
                        {
                            // The exception leaves the attribute untouched, because name and value
                            // are only assigned after this check.
                            throw new Exception("Attribute already exists.");
                        }

                        currAttr.Name = updAttr.Name;
                    }

                    // The value is always copied, whether or not the name changed.
                    currAttr.Value = updAttr.Value;
                    break;
            }
        }
        
        /// <summary>
        /// Unlike attributes, child Nodes are added by reference, so edits made through the
        /// returned items change the tree directly.
        /// </summary>
        private static object GetElements(BaseObject objProp)
        {
            IList items = (IList)ListObject.CreateNative(null);
            Node node = (Node)objProp.Parent.Native;

            if (node.Elements != null)
            {
                foreach (Node child in node.Elements)
                {
                    items.Add(child);
                }
            }

            return items;
        }
        
        /// <summary>
        /// Stores the given child Nodes by reference, replacing the old ones; an empty list stores
        /// null.
        /// </summary>
        private static void SetElements(BaseObject objParent, BaseObject newValue)
        {
            Node node = (Node)objParent.Native;
            IList items = (IList)newValue.Native;

            if (items.Count > 0)
            {
                if (node.Elements != null)
                    node.Elements.Clear();
                else
                    node.Elements = new List<Node>(items.Count);
                
                foreach (Node child in items)
                {
                    node.Elements.Add(child);
                }
            }
            else
            {
                node.Elements = null;
            }

            objParent.Native = node;
        }

        /// <summary>
        /// Uses the same index rules as UpdateAttributes, except that Insert honours an index here
        /// and places the new node at that position.
        /// </summary>
        private static void UpdateElements(BaseObject objListProp, 
            UpdatePropertyAction action, object index, ref object native)
        {
            Node node = (Node)objListProp.Parent.Native;

            switch (action)
            {
                case UpdatePropertyAction.Delete:
                    if (index != null)
                        node.Elements.RemoveAt((int)index);
                    else if (node.Elements != null)
                        node.Elements = null;
                    break;
                case UpdatePropertyAction.Insert:
                    Node newNode = (Node)native;

                    // When no node is supplied, a default one is created. It is named "node" if
                    // there are no children yet, else the first free name node1, node2 and so on,
                    // compared ignoring case. The new node is passed back through native.
                    if (newNode == null)
                    {
                        native = newNode = new Node() { Name = "node" };

                        if (node.Elements != null)
                        {
                            UInt32 pos = 1;
                            string nodeName;

                            while (true)
                            {
                                nodeName = "node" + pos;

                                if (!node.Elements.Exists(delegate(Node child)
                                    {
                                        return string.Compare(nodeName, child.Name, true) == 0;
                                    }))
                                {
                                    newNode.Name = nodeName;
                                    break;
                                }

                                pos++;
                            }
                        }
                    }
                    
                    // The list is created if needed; a null index appends the node, otherwise the
                    // node is inserted at the given position.
                    if (node.Elements == null)
                        node.Elements = new List<Node>();

                    if (index == null)
                    {
                        node.Elements.Add(newNode);
                    }
                    else
                    {
                        node.Elements.Insert((int)index, newNode);
                    }
                    break;
                case UpdatePropertyAction.Replace:
                    // The supplied Node is stored by reference at the index, or at the last
                    // position when the index is null.
                    node.Elements[(index != null ? (int)index : node.Elements.Count - 1)] = (Node)native;
                    break;
            }
        }

        private static object GetName(BaseObject objProp)
        {
            return ((Node)objProp.Parent.Native).Name;
        }

        private static void SetName(BaseObject objParent, BaseObject newValue)
        {
            Node node = (Node)objParent.Native;
            node.Name = (string)newValue.Native;
            objParent.Native = node;
        }

        private static object GetValue(BaseObject objProp)
        {
            return ((Node)objProp.Parent.Native).Value;
        }

        /// <summary>
        /// Setting a value drops any child elements, so after this setter the node holds text and
        /// no children.
        /// </summary>
        private static void SetValue(BaseObject objParent, BaseObject newValue)
        {
            Node node = (Node)objParent.Native;
            node.Value = (string)newValue.Native;
            if (node.Elements != null)
                node.Elements = null;
            objParent.Native = node;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the list of xml attributes collection.
        /// </summary>
        [PropertyMetadata(typeof(XmlAttributeObject), PropertyFlags.CanRead | PropertyFlags.CanWrite | PropertyFlags.List)]
        public const string PropertyAttributes = "Attributes";

        /// <summary>
        /// Gets or sets the list of xml child nodes (elements).
        /// </summary>
        [PropertyMetadata(typeof(XmlObject), 
            PropertyFlags.CanRead | PropertyFlags.CanWrite | PropertyFlags.List)]
        public const string PropertyElements = "Elements";
        
        /// <summary>
        /// Gets or sets the name of the xml node.
        /// </summary>
        [PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyName = "Name";

        /// <summary>
        /// Gets or sets the value of the xml node.
        /// </summary>
        [PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]                        
        public const string PropertyValue = "Value";

        #endregion

        #region Class overrides

        /// <summary>
        /// Only conversion to StringObject is handled; any other type returns null. data, when
        /// given, is an XmlFormat that chooses whether to write a declaration and indentation;
        /// without it, XML is written with neither.
        /// </summary>
        public override BaseObject ConvertTo(Type type, object data)
        {
            if (type == typeof(StringObject))
            {
                StringObject text = new StringObject();

                if (data != null)
                {
                    XmlFormat format = (XmlFormat)data;
                    text.Native = ((Node)Native).ToXml(format.XmlDeclaration, format.Indentation);
                }
                else 
                {
                    text.Native = ((Node)Native).ToXml(false, false);
                }

                return text;
            }

            return null;
        }

        /// <summary>
        /// Parses into a fresh Node and replaces Native only on success, so a failed parse leaves
        /// the current node unchanged.
        /// </summary>
        public override bool TryParse(string anyString)
        {
            Node node = new Node();

            if (node.TryParse(anyString))
            {
                Native = node;
                return true;
            }

            return false;
        }

        #endregion
    }
}
