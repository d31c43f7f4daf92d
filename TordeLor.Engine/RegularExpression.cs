/*
 * A regular expression whose pattern may hold references: each marker character takes the text of
 * the next reference, escaped, so a referenced value is matched literally. The built Regex is
 * kept until the ages of the referenced values change.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using TordeLor.Common;

namespace TordeLor.Engine
{
	public class RegularExpression : ISupportXmlData, ISupportReferences
	{
		private string pattern;
		private RegexOptions options;
		private Reference[] references;
		private Regex regex;
		private ulong versions;

		public RegularExpression() { }

		public RegularExpression(string pattern, RegexOptions options = RegexOptions.None, params Reference[] references)
		{
			this.pattern = pattern;
			this.options = options;
			this.references = references != null && references.Length > 0 ? references : null;
		}

		public string Pattern
		{
			get { return pattern; }
			set { pattern = value; regex = null; }
		}

		public RegexOptions Options
		{
			get { return options; }
			set { options = value; regex = null; }
		}

		public Reference[] References
		{
			get { return references; }
			set { references = value; regex = null; }
		}

		public Regex Regex
		{
			get
			{
				if (references == null)
				{
					if (regex == null)
						regex = new Regex(pattern, options);
					return regex;
				}

				ulong version = 0;
				foreach (Reference reference in references)
					version += reference.Value.Age;

				if (regex == null || version != versions)
				{
					string text = string.Empty;
					int j = 0;
					foreach (char c in pattern)
					{
						if (c == Resolvable.ReferenceMarker)
							text += System.Text.RegularExpressions.Regex.Escape(references[j++].Value.ConvertTo(typeof(StringObject), null).ToString());
						else
							text += c;
					}
					regex = new Regex(text, options);
					versions = version;
				}
				return regex;
			}
		}

		public bool IsMatch(string input) { return Regex.IsMatch(input); }

		public Match Match(string input) { return Regex.Match(input); }

		public MatchCollection Matches(string input) { return Regex.Matches(input); }

		public List<Reference> GetReferences()
		{
			List<Reference> result = new List<Reference>();
			if (references != null)
			{
				foreach (Reference reference in references)
					result.AddRange(reference.GetReferences());
			}
			return result;
		}

		public IXmlData Serialize() { return XmlData.Serialize(this); }

		[Serializable]
		[XmlType("RegularExpression")]
		public class XmlData : IXmlData
		{
			[XmlAttribute]
			[System.ComponentModel.DefaultValue(RegexOptions.None)]
			public RegexOptions Options;
			/// <summary>
			/// UTF-16 bytes, so the markers travel through XML unchanged.
			/// </summary>
			public byte[] Pattern;
			public Reference.XmlData[] References;

			public static XmlData Serialize(RegularExpression expression)
			{
				XmlData data = new XmlData();
				data.Options = expression.Options;
				data.Pattern = System.Text.Encoding.Unicode.GetBytes(expression.Pattern);
				if (expression.References != null)
					data.References = Array.ConvertAll(expression.References, delegate (Reference r) { return (Reference.XmlData)r.Serialize(); });
				return data;
			}

			public object Deserialize()
			{
				Reference[] references = null;
				if (References != null)
					references = Array.ConvertAll(References, delegate (Reference.XmlData r) { return (Reference)r.Deserialize(); });
				return new RegularExpression(System.Text.Encoding.Unicode.GetString(Pattern), Options, references);
			}
		}
	}
}
