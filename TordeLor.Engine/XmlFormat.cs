using System;
using System.Xml.Serialization;

namespace TordeLor.Engine
{
    /// <summary>
    /// Specifies the information that is used to format Xml.
    /// </summary>
    [Serializable()]
    public class XmlFormat
    {
        #region Fields
        private bool xmlDeclaration;
        private bool indentation;
        #endregion // Fields

        #region Properties
        #region XmlDeclaration
        /// <summary>
        /// Gets or sets a value indicating whether to write the &lt;?xml version="1.0" standalone="yes"?&gt; declaration.
        /// </summary>
        [XmlAttribute()]
        [System.ComponentModel.DefaultValue(false)]
        public bool XmlDeclaration
        {
            get { return this.xmlDeclaration; }
            set { this.xmlDeclaration = value; }
        }
        #endregion // XmlDeclaration

        #region Indentation
        /// <summary>
        /// Gets or sets a value indicating whether to indent XML markup.
        /// </summary>
        [XmlAttribute()]
        [System.ComponentModel.DefaultValue(false)]
        public bool Indentation
        {
            get { return this.indentation; }
            set { this.indentation = value; }
        }
        #endregion // Indentation
        #endregion // Properties
    }
}
