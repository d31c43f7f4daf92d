/*
 * XML-serializable id/value pair written as an Item element, with Id as an attribute; string
 * arrays are allowed as values.
 */
using System;
using System.Xml.Serialization;

namespace TordeLor.Common
{
	[Serializable]
	[XmlInclude(typeof(string[]))]
	[XmlType(TypeName = "Item")]
	public class DataItem
	{
		private string id;
		private object value;

		[XmlAttribute] public string Id { get => id; set => id = value; }

		public object Value { get => value; set => this.value = value; }
	}
}
