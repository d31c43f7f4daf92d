using System;
using System.Xml.Serialization;

namespace TordeLor.Engine
{
    /// <summary>
    /// Contains a format for date output.
    /// </summary>
    [Serializable]
    public class DateFormat
    {
        string manual;
        string culture;

        /// <summary>
        /// Gets or sets a string that represents a manual date format.
        /// </summary>
        public string Manual
        {
            get { return this.manual; }
            set { this.manual = value; }
        }

        /// <summary>
        /// Gets or sets a string that contains culture information.
        /// </summary>
        [XmlAttribute]
        public string Culture
        {
            get { return this.culture; }
            set { this.culture = value; }
        }
    }
}
