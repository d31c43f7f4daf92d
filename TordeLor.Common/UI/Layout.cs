using System;
using System.IO;
using System.Xml;

namespace TordeLor.Common.UI
{
	/// <summary>
	/// The root element of a schema's layout.
	/// </summary>
	public class Layout : LayoutElement
	{
		public Layout() : base(ElementId.Layout) { }

		public static Layout ReadXml(Stream stream)
		{
			using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { IgnoreWhitespace = true, IgnoreComments = true }))
				return ReadXml(reader);
		}

		public static Layout ReadXml(XmlReader reader)
		{
			reader.MoveToContent();
			Layout layout = new Layout();
			ReadXml(reader, layout);
			return layout;
		}
	}
}
