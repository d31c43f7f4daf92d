using System;

namespace TordeLor.Engine
{
    public partial class XmlAttributeObject : BaseObject
    {
        #region Fields

        #region Properties
        #region Name
        /// <summary>
        /// The property name for the Name.
        /// </summary>
        [PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyName = "Name";
        #endregion // Name

        #region Value
        /// <summary>
        /// The property name for the Value.
        /// </summary>
        [PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyValue = "Value";
        #endregion // Value
        #endregion // Properties
        #endregion // Fields

        #region Inner Types
        internal sealed partial class AttributeData
        {
            private string name;
            private string value;
        }
        #endregion // Inner Types

        #region Overrides
        /// <summary>
        /// Gets the native value for the object.
        /// </summary>
        private static object CreateNative(BaseObject obj)
        {
            if (obj != null)
            {
                AttributeData attr = (AttributeData)obj.Native;
                return new AttributeData(attr.AttributeName(),
                    attr.AttributeValue());
            }
            else
            {
                return new AttributeData(String.Empty, String.Empty);
            }
        }
        #endregion // Overrides

        #region Name
        /// <summary>
        /// Retrieves the Name property.
        /// </summary>
        private static object GetName(BaseObject objProp)
        {
            return ((AttributeData)objProp.Parent.Native).AttributeName();
        }

        /// <summary>
        /// Assigns a new value to the Name property.
        /// </summary>
        private static void SetName(BaseObject objParent, BaseObject newValue)
        {
            AttributeData attr = (AttributeData)objParent.Native;
            attr.AttributeName((string)newValue.Native);
            objParent.Native = attr;
        }
        #endregion // Name

        #region Value
        /// <summary>
        /// Retrieves the Value property.
        /// </summary>
        private static object GetValue(BaseObject objProp)
        {
            return ((AttributeData)objProp.Parent.Native).AttributeValue();
        }

        /// <summary>
        /// Assigns a new value to the Value property.
        /// </summary>
        private static void SetValue(BaseObject objParent, BaseObject newValue)
        {
            AttributeData attr = (AttributeData)objParent.Native;
            attr.AttributeValue((string)newValue.Native);
            objParent.Native = attr;
        }
        #endregion // Value
    }
}
