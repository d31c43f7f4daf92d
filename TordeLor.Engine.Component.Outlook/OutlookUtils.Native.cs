using System;
using System.Collections.Generic;

using TordeLor.Common;
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
	/// <summary>
	/// The native add-in's objects (IRJ*) for schemas and fields: a property container as a
	/// schema's dictionary (tag to value), a check item's path as shown.
	/// </summary>
	public static partial class OutlookUtils
	{
		/// <summary>
		/// The names of the check item's path joined by '\'; without withAccount an account
		/// leading the path is left out.
		/// </summary>
		public static string GetDisplayPath(IRJCheckItem item, bool withAccount)
		{
			List<string> names = new List<string>();
			foreach (IRJPathItem pathItem in item.Path)
			{
				if (withAccount || pathItem.FolderType != OutlookFolderType.Account)
				{
					names.Add(pathItem.Path ?? pathItem.Name);
				}
			}
			return string.Join("\\", names.ToArray());
		}

		/// <summary>
		/// A dictionary of the properties, keyed by tag (or by name when byTag is false).
		/// </summary>
		public static DictionaryObject CreatePropertiesDictionary(IRJNativeProperties properties, bool byTag)
		{
			DictionaryObject dictionary = new DictionaryObject();
			BaseObjectDictionaryList list = (BaseObjectDictionaryList)dictionary.Native;
			foreach (IRJProperty property in properties.Items)
			{
				BaseObject key = byTag ? (BaseObject)new NumericObject { Native = (decimal)property.Tag } : new StringObject { Native = property.Name };
				list.Add(key, ToObject(property.Value));
			}
			return dictionary;
		}

		/// <summary>
		/// Writes a dictionary's change into the container its owner holds: a value set under a
		/// tag, or a tag (all of them for no key) deleted.
		/// </summary>
		public static void UpdateProperties(BaseObject objList, UpdatePropertyAction action, object key, ref object native)
		{
			IRJPropertyContainer container = (IRJPropertyContainer)objList.Parent.Native;
			switch (action)
			{
				case UpdatePropertyAction.Insert:
				case UpdatePropertyAction.Replace:
					container.SetProperty(Tag((BaseObject)key), ToNative(((BaseObject)native).Native));
					break;
				case UpdatePropertyAction.Delete:
					if (key is BaseObject)
					{
						container.DeleteProperty(Tag((BaseObject)key));
					}
					else
					{
						BaseObjectDictionaryList list = (BaseObjectDictionaryList)objList.Native;
						for (int i = list.Count - 1; i >= 0; i--)
						{
							if (key == null || (int)key == i)
							{
								container.DeleteProperty(Tag(list.GetKey(i)));
							}
						}
					}
					break;
			}
		}

		static uint Tag(BaseObject key)
		{
			object value = key is VariantObject ? ((BaseObject)key.Native).Native : key.Native;
			return Convert.ToUInt32(value);
		}

		static BaseObject ToObject(object value)
		{
			if (value is string) return new StringObject { Native = value };
			if (value is bool) return new BooleanObject { Native = value };
			if (value is DateTime) return new DateObject { Native = value };
			if (value is byte[])
			{
				DataStream data = new DataStream();
				data.Write((byte[])value, 0, ((byte[])value).Length);
				return new DataObject { Native = data };
			}
			return new NumericObject { Native = Convert.ToDecimal(value) };
		}

		static object ToNative(object value)
		{
			if (value is decimal) return (int)(decimal)value;
			if (value is DataStream) return ((DataStream)value).ToArray();
			return value;
		}
	}
}
