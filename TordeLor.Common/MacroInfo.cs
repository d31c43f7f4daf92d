/*
 * Holds a macro's id, name, optional format and safe flag, and renders them as a brace-wrapped
 * token.
 */
using System;
using System.Text;
using System.Xml.Serialization;

namespace TordeLor.Common
{
	public class MacroInfo
	{

		#region Properties

		public string Id;
		public string Format;
		public bool Safe;
		public string Name;

		public MacroInfo(String id, String name, String format = null)
		{
			Id = id;
			Format = format;
			Safe = false;
			Name = name;
		}

		public override string ToString()
		{
			StringBuilder b = new StringBuilder("{");
			if (Safe)
			{
				b.Append('*');
			}
			b.Append(Id);
			if (!string.IsNullOrEmpty(Format))
			{
				// A format not starting with ':' gets a '#' separator, so id "x" with format "d2"
				// gives "{x#d2}", or "{*x#d2}" when Safe.
				if (Format[0] != ':')
				{
					b.Append('#');
				}
				b.Append(Format);
			}
			b.Append('}');
			return b.ToString();
		}

		#endregion

	}
}
