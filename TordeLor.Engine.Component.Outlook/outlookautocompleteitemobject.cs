/*
 * Exposes a native autocomplete item to the engine as named properties, each read or written
 * through one native property tag. Getters receive the property object and read the item held in
 * its Parent's Native. Setters receive the parent itself, write the tag, then assign the item back
 * to the parent's Native. EntryId moves between a byte array and a DataStream, and Weight between
 * an int and a decimal. The other tagged properties pass their values through unchanged, and
 * Properties exposes the item's native property set as a dictionary.
 */
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine;
using TordeLor.Engine.Component.Outlook;

namespace TordeLor.Engine.Component.Outlook
{
	public class OutlookAutocompleteItemObject : BaseObject
	{
		/// <summary>
		/// Each Property constant names an exposed property, and its attribute gives the wrapper
		/// type of its value. For example, EntryId is a DataObject holding a DataStream and Weight
		/// is a NumericObject holding a decimal.
		/// </summary>
		[PropertyMetadataAttribute(typeof(DictionaryObject), PropertyFlags.Default)]
		public const string PropertyProperties = "Properties";

		[PropertyMetadataAttribute(typeof(StringObject), PropertyFlags.Default)]
		public const string PropertyName = "Name";

		[PropertyMetadataAttribute(typeof(StringObject), PropertyFlags.Default)]
		public const string PropertyEmail = "Email";

		[PropertyMetadataAttribute(typeof(StringObject), PropertyFlags.Default)]
		public const string PropertyAddress = "Address";

		[PropertyMetadataAttribute(typeof(StringObject), PropertyFlags.Default)]
		public const string PropertyAddressType = "AddressType";

		[PropertyMetadataAttribute(typeof(StringObject), PropertyFlags.Default)]
		public const string PropertyDisplayName = "DisplayName";

		[PropertyMetadataAttribute(typeof(DataObject), PropertyFlags.Default)]
		public const string PropertyEntryId = "EntryId";

		[PropertyMetadataAttribute(typeof(StringObject), PropertyFlags.Default)]
		public const string PropertyValue = "Value";

		[PropertyMetadataAttribute(typeof(NumericObject), PropertyFlags.Default)]
		public const string PropertyWeight = "Weight";

		/// <summary>
		/// Native tags handed to GetProperty and SetProperty; each getter and setter pair below
		/// uses exactly one of them.
		/// </summary>
		private const uint TagName = 0x6001001F;
		private const uint TagWeight = 0x60040003;
		private const uint TagEntryId = 0x0FFF0102;
		private const uint TagValue = 0x6003001F;
		private const uint TagDisplayName = 0x3001001F;
		private const uint TagEmail = 0x39FE001F;
		private const uint TagAddress = 0x3003001F;
		private const uint TagAddressType = 0x3002001F;

		/// <summary>
		/// With no source object a new item comes from StaticLoaders; otherwise the source's Native
		/// is returned as is, with no Clone call like the one the permissions wrapper makes.
		/// </summary>
		protected static object CreateNative(BaseObject obj)
		{
			return (obj == null) ? StaticLoaders.CreateAutocompleteItem() : obj.Native;
		}

		protected static object GetName(BaseObject obj)
		{
			// Reads from obj.Parent because obj is the Name property's own object, while the item
			// is the Native of the object that owns the property.
			return Item(obj.Parent).GetProperty(TagName);
		}

		protected static void SetName(BaseObject objParent, BaseObject newValue)
		{
			IRJAutocompleteItem item = Item(objParent);
			item.SetProperty(TagName, newValue.Native);
			// Every setter in this class ends by assigning the item back to the parent's Native,
			// even though the parent already held that item.
			objParent.Native = item;
		}

		protected static object GetWeight(BaseObject obj)
		{
			// The boxed value must be exactly an int for the unbox to succeed; it is then widened
			// for NumericObject, so a weight of 7 comes back as 7m.
			return (decimal)(int)Item(obj.Parent).GetProperty(TagWeight);
		}

		protected static void SetWeight(BaseObject objParent, BaseObject newValue)
		{
			IRJAutocompleteItem item = Item(objParent);
			item.SetProperty(TagWeight, newValue.Native);
			objParent.Native = item;
		}

		protected static object GetEntryId(BaseObject obj)
		{
			IRJAutocompleteItem item = Item(obj.Parent);
			var result = new DataStream();

			// The tag's byte array is written into a new DataStream, and that stream, not the
			// array, is what callers receive.
			byte[] id = (byte[])item.GetProperty(TagEntryId);
			result.Write(id, 0, id.Length);

			return result;
		}

		protected static void SetEntryId(BaseObject objParent, BaseObject newValue)
		{
			IRJAutocompleteItem item = Item(objParent);
			// The value's Native must be a DataStream; ToArray supplies the bytes the tag stores.
			var id = (DataStream)newValue.Native;
			item.SetProperty(TagEntryId, id.ToArray());
			objParent.Native = item;
		}

		protected static object GetValue(BaseObject obj)
		{
			return Item(obj.Parent).GetProperty(TagValue);
		}

		protected static void SetValue(BaseObject objParent, BaseObject newValue)
		{
			IRJAutocompleteItem item = Item(objParent);
			item.SetProperty(TagValue, newValue.Native);
			objParent.Native = item;
		}

		protected static object GetDisplayName(BaseObject obj)
		{
			return Item(obj.Parent).GetProperty(TagDisplayName);
		}

		protected static void SetDisplayName(BaseObject objParent, BaseObject newValue)
		{
			IRJAutocompleteItem item = Item(objParent);
			item.SetProperty(TagDisplayName, newValue.Native);
			objParent.Native = item;
		}

		protected static object GetEmail(BaseObject obj)
		{
			return Item(obj.Parent).GetProperty(TagEmail);
		}

		protected static void SetEmail(BaseObject objParent, BaseObject newValue)
		{
			IRJAutocompleteItem item = Item(objParent);
			item.SetProperty(TagEmail, newValue.Native);
			objParent.Native = item;
		}

		protected static object GetAddress(BaseObject obj)
		{
			return Item(obj.Parent).GetProperty(TagAddress);
		}

		protected static void SetAddress(BaseObject objParent, BaseObject newValue)
		{
			IRJAutocompleteItem item = Item(objParent);
			item.SetProperty(TagAddress, newValue.Native);
			objParent.Native = item;
		}

		protected static object GetAddressType(BaseObject obj)
		{
			return Item(obj.Parent).GetProperty(TagAddressType);
		}

		protected static void SetAddressType(BaseObject objParent, BaseObject newValue)
		{
			IRJAutocompleteItem item = Item(objParent);
			item.SetProperty(TagAddressType, newValue.Native);
			objParent.Native = item;
		}

		protected static object GetProperties(BaseObject obj)
		{
			// The native properties object is obtained through the cleaner, and the using block
			// disposes the cleaner only after the dictionary has been built and its Native taken.
			using (ComCleaner cleaner = new ComCleaner()) {
				IRJAutocompleteItem item = Item(obj.Parent);

				return OutlookUtils.CreatePropertiesDictionary(cleaner.Get<IRJNativeProperties>(item.Properties), true).Native;
			}
		}

		protected static void SetProperties(BaseObject objParent, BaseObject newValue)
		{
		}

		protected static void UpdateProperties(BaseObject objList, UpdatePropertyAction action, object key, ref object native)
		{
			// List changes to the Properties dictionary are passed on unchanged to OutlookUtils,
			// with native passed by reference.
			OutlookUtils.UpdateProperties(objList, action, key, ref native);
		}

		// Util
		private static IRJAutocompleteItem Item(BaseObject obj)
		{
			// The cast has no check, so a Native of any other type throws InvalidCastException.
			return (IRJAutocompleteItem)obj.Native;
		}
	}
}
