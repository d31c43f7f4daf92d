/*
 * Names an object of a script by its kind (global, local, static...), its name and a path of
 * properties, each of which may take parameters: literal text parsed into the parameter's type or
 * another reference. Register binds it through the ObjectManager of its kind, found from the block
 * group the reference belongs to, and Value is then the object at the end of the path.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TordeLor.Common;

namespace TordeLor.Engine
{
	public class Reference : ISupportXmlData, ISupportReferences
	{
		#region Path and parameters

		public class Parameter
		{
			public readonly int Index;
			public readonly Reference Reference;
			/// <summary>
			/// Literal text, parsed through an object of Type when the reference is registered.
			/// </summary>
			public readonly string Value;
			public readonly Type Type;

			public Parameter(int index, string value, Type type)
			{
				Index = index;
				Value = value;
				Type = type;
			}

			public Parameter(int index, Reference reference)
			{
				Index = index;
				Reference = reference;
			}

			public override string ToString()
			{
				return Reference != null ? Reference.ToString() : Value;
			}

			[Serializable]
			[XmlType("ReferenceParameter")]
			public class XmlData
			{
				[XmlAttribute]
				public int Index;
				[XmlAttribute]
				public string Value;
				[XmlAttribute]
				public string Type;
				public Reference.XmlData Reference;
			}
		}

		public class PathItem
		{
			public readonly string Name;
			/// <summary>
			/// Sorted by Index, or null.
			/// </summary>
			public readonly Parameter[] Parameters;

			public PathItem(string name, params Parameter[] parameters)
			{
				Name = name;
				if (parameters != null && parameters.Length > 0)
				{
					Array.Sort(parameters, delegate (Parameter x, Parameter y) { return x.Index.CompareTo(y.Index); });
					Parameters = parameters;
				}
			}

			/// <summary>
			/// The property key: "Index" or, with parameters, "Index(2)".
			/// </summary>
			public override string ToString()
			{
				if (Parameters == null)
					return Name;
				return Name + "(" + string.Join(",", Array.ConvertAll(Parameters, delegate (Parameter p) { return p.ToString(); })) + ")";
			}

			[Serializable]
			[XmlType("ReferencePath")]
			public class XmlData
			{
				[XmlAttribute]
				public string Name;
				public Parameter.XmlData[] Parameters;
			}
		}

		#endregion

		private ReferenceKind kind;
		private string name;
		private PathItem[] path;
		private BaseObject value;
		private bool isRegistered;
		private BlockGroup group;

		public Reference(ReferenceKind kind, string name, params PathItem[] path)
		{
			this.kind = kind;
			this.name = name;
			this.path = path != null && path.Length > 0 ? path : null;
		}

		public ReferenceKind Kind { get { return kind; } }

		public string Name { get { return name; } }

		public PathItem[] Path { get { return path; } }

		/// <summary>
		/// The bound object; null until registered.
		/// </summary>
		public BaseObject Value
		{
			get { return value; }
			internal set { this.value = value; }
		}

		public bool IsRegistered
		{
			get { return isRegistered; }
			internal set { isRegistered = value; }
		}

		/// <summary>
		/// The block group whose objects a local reference names; set when its block registers.
		/// </summary>
		public BlockGroup Group
		{
			get { return group; }
			internal set { group = value; }
		}

		private ObjectManager Manager
		{
			get
			{
				switch (kind)
				{
					case ReferenceKind.Global:
						return group.Root.GlobalManager;
					case ReferenceKind.Local:
					case ReferenceKind.Linked:
						return group.ObjectManager;
					case ReferenceKind.Static:
						return RootContext.StaticManager;
				}
				return null;
			}
		}

		public bool Register()
		{
			if (isRegistered)
				return true;

			if (kind == ReferenceKind.Localized)
			{
				// A localized text of the script, by its id.
				LocalizedStrings strings = group.Root.Localization;
				string text = strings != null && strings.Contains(name) ? strings.Get(name) : name;
				Value = new StringObject() { Native = text };
				return isRegistered = true;
			}

			ObjectManager manager = Manager;
			return manager != null && manager.Register(this);
		}

		public bool Unregister()
		{
			if (kind == ReferenceKind.Localized)
			{
				Value = null;
				isRegistered = false;
				return true;
			}

			ObjectManager manager = Manager;
			return manager == null || manager.Unregister(this);
		}

		/// <summary>
		/// This reference and, after it, those used as parameters along its path.
		/// </summary>
		public List<Reference> GetReferences()
		{
			List<Reference> result = new List<Reference>();
			result.Add(this);
			if (path != null)
			{
				foreach (PathItem item in path)
				{
					if (item.Parameters != null)
					{
						foreach (Parameter p in item.Parameters)
						{
							if (p.Reference != null)
								result.AddRange(p.Reference.GetReferences());
						}
					}
				}
			}
			return result;
		}

		public override string ToString()
		{
			string text = (char)kind + name;
			if (path != null)
			{
				foreach (PathItem item in path)
					text += "." + item.ToString();
			}
			return text;
		}

		public IXmlData Serialize() { return XmlData.Serialize(this); }

		[Serializable]
		[XmlType("Reference")]
		public class XmlData : IXmlData
		{
			[XmlAttribute]
			public ReferenceKind Kind;
			[XmlAttribute]
			public string Name;
			public PathItem.XmlData[] Path;

			public static XmlData Serialize(Reference reference)
			{
				XmlData data = new XmlData();
				data.Kind = reference.Kind;
				data.Name = reference.Name;
				if (reference.Path != null)
				{
					data.Path = Array.ConvertAll(reference.Path, delegate (PathItem item)
					{
						PathItem.XmlData itemData = new PathItem.XmlData();
						itemData.Name = item.Name;
						if (item.Parameters != null)
						{
							itemData.Parameters = Array.ConvertAll(item.Parameters, delegate (Parameter p)
							{
								Parameter.XmlData parameterData = new Parameter.XmlData();
								parameterData.Index = p.Index;
								if (p.Reference != null)
									parameterData.Reference = Serialize(p.Reference);
								else
								{
									parameterData.Value = p.Value;
									parameterData.Type = ObjectManager.EncodeType(p.Type);
								}
								return parameterData;
							});
						}
						return itemData;
					});
				}
				return data;
			}

			public object Deserialize()
			{
				PathItem[] path = null;
				if (Path != null)
				{
					path = Array.ConvertAll(Path, delegate (PathItem.XmlData item)
					{
						Parameter[] parameters = null;
						if (item.Parameters != null)
						{
							parameters = Array.ConvertAll(item.Parameters, delegate (Parameter.XmlData p)
							{
								return p.Reference != null
									? new Parameter(p.Index, (Reference)p.Reference.Deserialize())
									: new Parameter(p.Index, p.Value, ObjectManager.DecodeType(p.Type));
							});
						}
						return new PathItem(item.Name, parameters);
					});
				}
				return new Reference(Kind, Name, path);
			}
		}
	}
}
