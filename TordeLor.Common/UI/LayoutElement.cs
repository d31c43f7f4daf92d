using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace TordeLor.Common.UI
{
	/// <summary>
	/// Graphical layout that represents the Graphical User Interface.
	/// </summary>
	public class LayoutElement
	{
		/// <summary>
		/// Element id unique for each graphical element
		/// </summary>
		public readonly ElementId Id;

		/// <summary>
		/// List with properties that are assigned to the element
		/// e.g. style, position, size
		/// </summary>
		public readonly Dictionary<PropertyId, Object> Properties = new Dictionary<PropertyId, Object>();

		/// <summary>
		/// Child graphical elements
		/// </summary>
		public readonly List<LayoutElement> Children = new List<LayoutElement>();

		/// <summary>
		/// Contains declared only properties, which are not standard
		/// </summary>
		public readonly Dictionary<String, String> CustomProperties;

		static readonly Dictionary<ElementId, PropertyId[]> PropertyMaping;
		static readonly Dictionary<ElementId, ElementId[]> NodeMaping;
		String text;

		protected LayoutElement(ElementId id)
		{
			Id = id;
			if (id == ElementId.Control)
				CustomProperties = new Dictionary<String, String>();
		}

		static LayoutElement()
		{
			PropertyMaping = new Dictionary<ElementId, PropertyId[]>
				{
					{ ElementId.Layout, new PropertyId[] { PropertyId.Margin, PropertyId.Padding, PropertyId.MinimumSize } },
					{ ElementId.Group, new PropertyId[] { PropertyId.Margin, PropertyId.Padding, PropertyId.Label } },
					{ ElementId.Column, new PropertyId[] { PropertyId.FixedWidth, PropertyId.PercentWidth } },
					{ ElementId.Control, new PropertyId[] { PropertyId.Margin, PropertyId.Padding, PropertyId.Dock, PropertyId.Label, PropertyId.LabelPosition,
															PropertyId.ReadOnly, PropertyId.Type, PropertyId.FieldName, PropertyId.AllowEmpty } },
					{ ElementId.Splitter, new PropertyId[] { PropertyId.Dock } },
					{ ElementId.TabGroup, new PropertyId[] { PropertyId.Margin, PropertyId.Padding } },
					{ ElementId.Tab, new PropertyId[] { PropertyId.Margin, PropertyId.Padding, PropertyId.Label } },
					{ ElementId.Text, new PropertyId[] { PropertyId.Margin, PropertyId.Dock } },
				};

			NodeMaping = new Dictionary<ElementId, ElementId[]>
				{
					{ ElementId.Layout, new ElementId[] { ElementId.Group, ElementId.Control, ElementId.Splitter, ElementId.TabGroup, ElementId.Text } },
					{ ElementId.Tab, new ElementId[] { ElementId.Group, ElementId.Control, ElementId.Splitter, ElementId.TabGroup, ElementId.Text } },
					{ ElementId.Column, new ElementId[] { ElementId.Group, ElementId.Control, ElementId.Splitter, ElementId.TabGroup, ElementId.Text } },
					{ ElementId.Group, new ElementId[] { ElementId.Column } },
					{ ElementId.TabGroup, new ElementId[] { ElementId.Tab } },
				};
		}

		/// <summary>
		/// Element text that is stored inside the Xml layout
		/// Generally used for help text
		/// </summary>
		public String Text
		{
			get { return text; }
		}

		void OnText(String text)
		{
			this.text = text;
		}

		/// <summary>
		/// Gets element property of type T by property id if assigned 
		/// if not use default value, and if no default, throw exception
		/// </summary>
		public T GetProperty<T>(PropertyId id)
		{
			Object obj;
			if (!Properties.TryGetValue(id, out obj)) // No value assigned
			{
				switch (id)
				{
					case PropertyId.Margin:
						if (Id == ElementId.Control || Id == ElementId.Text)
							obj = new Margins { Bottom = 3 };
						else
							obj = default(Margins);
						break;
					case PropertyId.Padding:
						obj = default(Margins);
						break;
					case PropertyId.Dock:
						obj = Dock.Top;
						break;
					case PropertyId.LabelPosition:
						obj = Position.Left;
						break;
					case PropertyId.Label: // Empty default values
					case PropertyId.FieldName:
						obj = String.Empty;
						break;
					case PropertyId.AllowEmpty:
						obj = false;
						break;
					case PropertyId.ReadOnly:
						obj = false;
						break;
					case PropertyId.PercentWidth:
						obj = 50;
						break;
					case PropertyId.MinimumSize:
						obj = default(Size);
						break;

					case PropertyId.FixedWidth: // No default, means that is required
					case PropertyId.Type:
					default:
						throw new Exception("Property not found: " + id);
				}
			}
			return (T)obj;
		}

		/// <summary>
		/// Read Xml from XmlReader object and init all properties in the element
		/// </summary>
		protected static void ReadXml(XmlReader reader, LayoutElement element)
		{
			if (reader.MoveToFirstAttribute())
				OnAttributes(reader, element);

			if (!reader.IsEmptyElement)
			{
				reader.Read();
				for (int depth = reader.Depth; reader.Depth == depth && reader.IsStartElement(); reader.Read())
				{
					// Create child element by name from the XmlReader
					LayoutElement child = new LayoutElement((ElementId)Enum.Parse(typeof(ElementId), reader.Name));
					if (reader.MoveToFirstAttribute())
						OnAttributes(reader, child);

					if (!reader.IsEmptyElement)
					{
						ElementId[] types;
						if (NodeMaping.TryGetValue(child.Id, out types))
							ReadXml(reader, child); // Recursion for nested elements
						else
							child.OnText(reader.ReadString());
					}
					element.Children.Add(child);
				}
			}
			else
			{
				reader.Read();
			}
		}

		/// <summary>
		/// Init properties to element by item found in the XmlReader
		/// </summary>
		static void OnAttributes(XmlReader reader, LayoutElement e)
		{
			do
			{
				if (e.Id == ElementId.Layout && reader.Name == "Version") continue;

				PropertyId pid;
				if (Utilities.TryParseEnum(reader.Name, out pid))
				{
					PropertyId[] pm = PropertyMaping[e.Id];
					if (!Array.Exists(pm, p => p == pid)) // Not found
						throw new XmlException(String.Format("Property {0} not allowed for {1}", pid, e.Id)); // Some properties not support on specific elements

					switch (pid)
					{
						case PropertyId.Margin:
						case PropertyId.Padding:
							e.Properties[pid] = Margins.Parse(reader.Value);
							continue;

						case PropertyId.Dock:
							e.Properties[pid] = Enum.Parse(typeof(Dock), reader.Value);
							continue;

						case PropertyId.LabelPosition:
							e.Properties[pid] = Enum.Parse(typeof(Position), reader.Value);
							continue;

						case PropertyId.FieldName:
							e.Properties[pid] = reader.Value;
							continue;

						case PropertyId.Label:
							e.Properties[pid] = reader.Value;
							continue;

						case PropertyId.AllowEmpty:
							e.Properties[pid] = Boolean.Parse(reader.Value);
							continue;

						case PropertyId.ReadOnly:
							e.Properties[pid] = Boolean.Parse(reader.Value);
							continue;

						case PropertyId.Type:
							String[] strings = reader.Value.Split(new Char[] { '.' });
							if (strings.Length > 0 && strings.Length <= 2)
								e.Properties[pid] = strings;
							else
								throw new XmlException(String.Format("Type property ({0}) must be as Class.Name", reader.Value));
							continue;

						case PropertyId.FixedWidth:
							e.Properties[pid] = Int32.Parse(reader.Value);
							continue;

						case PropertyId.PercentWidth:
							e.Properties[pid] = (reader.Value != "*") ? Int32.Parse(reader.Value) : -1;
							continue;

						case PropertyId.MinimumSize:
							e.Properties[pid] = Size.Parse(reader.Value);
							continue;
					}
				}
				else
				{
					if (e.Id != ElementId.Control) // Not found
						throw new XmlException(String.Format("Property {0} not allowed for {1}", reader.Name, e.Id)); // Some properties not support on specific elements

					// Store custom properties, that are not part of the standard XmlNode
					e.CustomProperties[reader.Name] = reader.Value;
				}
			}
			while (reader.MoveToNextAttribute());
			reader.MoveToElement();
		}


		/// <summary>
		/// Graphical element types
		/// </summary>
		public enum ElementId
		{
			Layout,
			Group,
			Column,
			Control,
			Splitter,
			TabGroup,
			Tab,
			Text,
		}

		/// <summary>
		/// Element properties
		/// </summary>
		public enum PropertyId
		{
			Margin, // adds space around element
			Padding, // adds space inside element
			MinimumSize, // minimum dialog size

			Label,
			FixedWidth,
			PercentWidth,
			FieldName,
			LabelPosition,
			ReadOnly,
			Type,
			AllowEmpty,
			Dock,
		}

		/// <summary>
		/// Docking states
		/// </summary>
		public enum Dock
		{
			None,
			Fill,
			Left,
			Top,
			Right,
			Bottom
		}

		/// <summary>
		/// Label position states
		/// </summary>
		public enum Position
		{
			Left,
			Top,
			Right,
			Bottom,
			Start,
			End,
			Initial,
		}

		/// <summary>
		/// Margin (Thickness with direction) object
		/// </summary>
		public struct Margins
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
			public static Margins Parse(String str)
			{
				Exception exception = null;
				String[] parts = str.Substring(1, str.Length - 2).Split(new Char[] { ',' });
				if (parts.Length == 4)
				{
					try
					{
						return new Margins
						{
							Left = Int32.Parse(parts[0]),
							Top = Int32.Parse(parts[1]),
							Right = Int32.Parse(parts[2]),
							Bottom = Int32.Parse(parts[3])
						};
					}
					catch (Exception e) { exception = e; }
				}
				throw new FormatException("Margin format must be {int, int, int, int}", exception);
			}
		}

		/// <summary>
		/// Size object as minimum dialog size
		/// </summary>
		public struct Size
		{
			public int Width;
			public int Height;
			public static Size Parse(String str)
			{
				Exception exception = null;
				String[] parts = (str).Substring(1, str.Length - 2).Split(new Char[] { ',' });
				if (parts.Length == 2)
				{
					try
					{
						return new Size
						{
							Width = Int32.Parse(parts[0]),
							Height = Int32.Parse(parts[1])
						};
					}
					catch (Exception e) { exception = e; }
				}
				throw new FormatException("Size format must be {int, int}", exception);
			}
		}
	}
}
