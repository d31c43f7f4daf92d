/*
 * Holds a regular expression with a template whose marker characters stand for argument indexes,
 * and saves it by writing each index into the template. Serialize puts the next entry of Indexes
 * right after each marker as two uppercase hex digits. Deserialize reads them back out and strips
 * them, so the template in memory carries bare markers only.
 */
using System;
using System.Text.RegularExpressions;
using TordeLor.Common;

namespace TordeLor.Engine
{
	public class StringFormat : TordeLor.Common.ISupportXmlData, ISupportReferences
	{
		private RegularExpression regex;
		private string template;
		private int[] argIndexes;
		
		public RegularExpression Regex
		{
			get { return this.regex; }
			set { this.regex = value; }
		}
		
		public string Template
		{
			get { return this.template; }
			set { this.template = value; }
		}
		
		public int[] Indexes
		{
			get { return this.argIndexes; }
			set { this.argIndexes = value; }
		}
		
		/// <summary>
		/// Returns an empty list when no expression is set, otherwise the expression's own
		/// references.
		/// </summary>
		public System.Collections.Generic.List<Reference> GetReferences()
		{
			if(this.Regex == null)
			{
				return new System.Collections.Generic.List<Reference>();
			}
			return this.Regex.GetReferences();
		}

		public TordeLor.Common.IXmlData Serialize() { return StringFormat.XmlData.Serialize(this); }

		[System.Serializable]
		[System.Xml.Serialization.XmlType("StringFormat")]
		public class XmlData : TordeLor.Common.IXmlData
		{
			private RegularExpression.XmlData regex;
			private byte[] template;

			public RegularExpression.XmlData Regex
			{
				get { return this.regex; }
				set { this.regex = value; }
			}
			
			public byte[] Template
			{
				get { return this.template; }
				set { this.template = value; }
			}

			public static TordeLor.Common.IXmlData Serialize(StringFormat format)
			{
				StringFormat.XmlData save = new StringFormat.XmlData();
				save.Regex = format.Regex == null ? null : (RegularExpression.XmlData) format.Regex.Serialize();

				string tempTemplate = string.Empty;
				// indexId advances once per marker, so the n-th marker takes the n-th index: with
				// Indexes {3, 26}, the first marker gets 03 and the second gets 1A.
				for (int index = 0, indexId = 0; index < format.Template.Length; index++)
				{
					tempTemplate += format.Template[index];
					if (format.Template[index] == Resolvable.ReferenceMarker)
					{
						tempTemplate += format.Indexes[indexId++].ToString("X2");
					}
				}
				save.Template = System.Text.Encoding.Unicode.GetBytes(tempTemplate);
				return save;
			}

			public object Deserialize()
			{
				StringFormat result = new StringFormat();
				result.Regex = this.Regex == null ? null : (RegularExpression) this.Regex.Deserialize();

				System.Collections.Generic.List<int> references = new System.Collections.Generic.List<int>();
				string str = System.Text.Encoding.Unicode.GetString(this.Template);
				string tempTemplate = string.Empty;
				for (int index = 0; index < str.Length; index++)
				{
					tempTemplate += str[index];
					// Exactly two characters after each marker are read as hex and skipped, so 1A
					// yields 26 and the template is left with the marker alone.
					if (str[index] == Resolvable.ReferenceMarker)
					{

						string idStr = str.Substring(index + 1, 2);
						references.Add(int.Parse(idStr, System.Globalization.NumberStyles.AllowHexSpecifier));
						index += 2;
					}
				}
				result.Template = tempTemplate;
				result.Indexes = references.ToArray();
				return result;
			}
		}
	}
}
