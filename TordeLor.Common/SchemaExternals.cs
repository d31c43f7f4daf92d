using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace TordeLor.Common
{
	/// <summary>
	/// The externals of a schema: named values that the caller gives to the workflow before a run.
	/// </summary>
	[Serializable]
	[XmlType("Externals")]
	public class SchemaExternals : KeyedCollection<string, SchemaExternals.External>
	{
		/// <summary>
		/// The external that receives the list of input objects instead of a value.
		/// </summary>
		public const string ExtendedName = "Input";

		public External Find(string name)
		{
			return name != null && Contains(name) ? this[name] : null;
		}

		public SchemaExternals Clone()
		{
			SchemaExternals result = new SchemaExternals();
			foreach (External external in this)
				result.Add(new External { Name = external.Name, Value = external.Value });
			return result;
		}

		protected override string GetKeyForItem(External item)
		{
			return item.Name;
		}

		[Serializable]
		public class External
		{
			[XmlAttribute]
			public string Name { get; set; }

			[XmlText]
			public string Value { get; set; }

			/// <summary>
			/// The macros written in the value, or null when it has none.
			/// </summary>
			[XmlIgnore]
			public Macro[] Macros { get { return Value == null ? null : Macro.Collect(Value); } }
		}
	}
}
