/*
 * Holds number-formatting settings (a decimal digit count and two separator strings) as plain
 * properties over backing fields, which XmlSerializer reads and writes as XML attributes.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TordeLor.Engine
{
	[ Serializable ]
	public class NumericFormat
	{
		#region Properties

		/// <summary>
		/// With DefaultValue(0), XmlSerializer omits this attribute when the value is 0.
		/// </summary>
		[ XmlAttribute ]
		[ DefaultValue( 0 ) ]
		public int DecimalDigits
		{
			get { return this._decimalDigits; }
			set { this._decimalDigits = value; }
		}

		int _decimalDigits = 0;

		[ XmlAttribute ]
		public string DecimalSeparator
		{
			get { return this._decimalSeparator; }
			set { this._decimalSeparator = value; }
		}

		/// <summary>
		/// Stays null unless set; XmlSerializer writes no attribute for a null string.
		/// </summary>
		string _decimalSeparator;

		[ XmlAttribute ]
		public string GroupSeparator
		{
			get { return this._groupSeparator; }
			set { this._groupSeparator = value; }
		}

		string _groupSeparator;

		#endregion
	}
}
