namespace TordeLor.Engine
{
    public partial class XmlAttributeObject
    {
        internal sealed partial class AttributeData : System.ICloneable
        {
            public AttributeData(string name, string value)
            {
                this.name = name;
                this.value = value;
            }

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

            public string AttributeName() { return name; }

            public void AttributeName(string name) { this.name = name; }

            public string AttributeValue() { return value; }

            public void AttributeValue(string value) { this.value = value; }

            public object Clone() { return new AttributeData(name, value); }
        }
    }
}
