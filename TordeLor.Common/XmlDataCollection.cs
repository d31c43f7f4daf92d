/*
 * Converts between a runtime DataCollection and an XML-serializable list of DataItem entries keyed
 * by Id. FromCollection maps each value to its XML form: nested ISupportXmlData values are
 * serialized, and Guid and Guid[] become GuidString text. Deserialize undoes each mapping, so
 * those types round-trip. CreateData lets a subclass choose the DataCollection type that is
 * rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace TordeLor.Common
{
	/// <summary>
	/// XmlInclude registers these types so XmlSerializer recognises them when they appear as item
	/// values.
	/// </summary>
	[Serializable]
	[XmlType("Data")]
	[XmlInclude(typeof(XmlDataCollection.GuidString[]))]
	[XmlInclude(typeof(XmlDataCollection.GuidString))]
	[XmlInclude(typeof(VersionEx))]
	public class XmlDataCollection : KeyedCollection<string, DataItem>, IXmlData
	{
		protected virtual DataCollection CreateData()
		{
			return new DataCollection();
		}

		public object Deserialize()
		{
			DataCollection data = CreateData();
			foreach (DataItem item in this)
			{
				IXmlData ixd = item.Value as IXmlData;
				if (ixd != null)
					data.Add(item.Id, ixd.Deserialize());
				else if (item.Value is GuidString)
					data.Add(item.Id, new Guid(item.Value.ToString()));
				else if (item.Value is GuidString[])
					data.Add(item.Id, Array.ConvertAll<GuidString, Guid>(
						(GuidString[])item.Value, ToGuid));
				else
					data.Add(item.Id, item.Value);
			}
			return data;
		}

		/// <summary>
		/// Keys items by Id, so adding a second item with the same Id throws.
		/// </summary>
		protected override string GetKeyForItem(DataItem item)
		{
			return item.Id;
		}

		[XmlType("Guid")]
		public struct GuidString
		{
			[XmlText]
			public string Value;

			public override string ToString()
			{
				return Value;
			}
		}

		private static Guid ToGuid(GuidString gs)
		{
			return new Guid(gs.ToString());
		}
		private static GuidString ToGuidString(Guid value)
		{
			return new GuidString { Value = value.ToString() };
		}

		internal static XmlDataCollection FromCollection(DataCollection c)
		{
			// Null or empty input returns null rather than an empty collection.
			if (c != null && c.Count > 0)
			{
				XmlDataCollection r = c.CreateXmlData();

				foreach (KeyValuePair<string, object> pair in c)
				{
					DataItem item = new DataItem();
					item.Id = pair.Key;
					DataItem di = item;

					ISupportXmlData isxd = pair.Value as ISupportXmlData;
					if (isxd != null)
						di.Value = isxd.Serialize();
					else if (pair.Value is Guid)
						di.Value = new GuidString { Value = pair.Value.ToString() };
					else if (pair.Value is Guid[])
						di.Value = Array.ConvertAll<Guid, GuidString>(
							(Guid[])pair.Value, ToGuidString);
					else
						di.Value = pair.Value;

					// Values that are empty collections, such as a zero-length Guid[], are
					// dropped, so Deserialize will not produce that key.
					System.Collections.ICollection list = di.Value as System.Collections.ICollection;
					if (list == null || list.Count > 0)
						r.Add(di);
				}
				return r;
			}
			return null;
		}
	}
}
