/*
 * Wraps a native autocomplete list, exposing its serialized form as Data and its entries as an
 * Items list of OutlookAutocompleteItemObject. Reading Data serializes the list into a new
 * DataStream, and writing Data rewinds the given stream and loads it. UpdateItems forwards Items
 * changes to the native Delete, Insert and Replace calls, then resets the Items property's Native
 * to null.
 */
using System;
using System.Collections;
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine;
using TordeLor.Engine.Component.Outlook;

namespace TordeLor.Engine.Component.Outlook
{
	public class OutlookAutocompleteObject : BaseObject
	{
		/// <summary>
		/// Parameter 0 selects the Outlook2010 form when Data is read; an empty parameter counts as
		/// false.
		/// </summary>
		[PropertyMetadataAttribute(typeof(DataObject), PropertyFlags.Default)]
		[PropertyParameterAttribute(0, "Outlook2010", typeof(BooleanObject), false)]
		public const string PropertyData = "Data";

		[PropertyMetadataAttribute(typeof(OutlookAutocompleteItemObject), PropertyFlags.Default | PropertyFlags.ForceList)]
		public const string PropertyItems = "Items";

		protected static object CreateNative(BaseObject obj)
		{
			return (obj == null) ? StaticLoaders.CreateAutocomplete() : obj.Native;
		}

		private static object GetData(BaseObject obj)
		{
			IRJAutocomplete item = Item(obj.Parent);

			bool outlook2010 = !obj.IsParameterEmpty(0) && BaseObject.GetParameter<bool>(obj, 0);

			DataStream ds = new DataStream();
			item.GetData(ds, outlook2010);
			return ds;
		}

		private static void SetData(BaseObject objParent, BaseObject newValue)
		{
			IRJAutocomplete item = Item(objParent);
			DataStream ds = (DataStream)newValue.Native;
			// Rewinds the stream so the native SetData reads from its start wherever an earlier
			// write left the position.
			ds.Position = 0;
			item.SetData(ds);
		}

		private static object GetItems(BaseObject obj)
		{
			return NativeListHelper.ToList((IEnumerable)Item(obj.Parent).Items);
		}

		private static void SetItems(BaseObject objParent, BaseObject newValue)
		{
		}

		private static void UpdateItems(BaseObject objList, UpdatePropertyAction action, object key, ref object native)
		{
			// A null key maps to -1, which Replace treats as the last entry; Remove and Add pass
			// the index to the native calls unchanged.
			var index = key == null ? -1 : (int)key;

			IRJAutocomplete item = Item(objList.Parent);

IList list = (IList)objList.Native;
			switch (action) {
			default:
				break;

			case UpdatePropertyAction.Remove:
				item.Delete(index);

				objList.Parent.Properties[OutlookAutocompleteObject.PropertyItems].Native = null;
				break;

			case UpdatePropertyAction.Add:
				// Through ref, the native passed in is replaced by the item Create returns, and
				// that new item is both inserted and kept by the caller.
				native = item.Create((IRJAutocompleteItem)native);

				item.Insert(index, (IRJAutocompleteItem)native);

				objList.Parent.Properties[OutlookAutocompleteObject.PropertyItems].Native = null;
				break;

			case UpdatePropertyAction.Replace:
				// With key 2, entry 2 is replaced; with no key and 5 entries in the list, entry 4
				// is replaced.
				native = item.Replace(index >= 0 ? index : list.Count - 1, (IRJAutocompleteItem)native);

				objList.Parent.Properties[OutlookAutocompleteObject.PropertyItems].Native = null;
				break;
			}
		}

		// Util
		private static IRJAutocomplete Item(BaseObject obj)
		{
			return (IRJAutocomplete)obj.Native;
		}
	}
}
