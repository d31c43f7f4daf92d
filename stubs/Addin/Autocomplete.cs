/*
 * Native add-in stand-in: an autocomplete (nickname) list and its entries. An entry is a set of
 * MAPI properties by tag; the list's data is the stream Outlook keeps it in (an .nk2 file, or
 * Outlook 2010's hidden message, which keeps the same layout): a header (0xBAADF00D, versions,
 * count), each entry as its count of properties and each property as its tag, a reserved 1 and
 * its value (text and binary with their byte length, a boolean in two bytes, a long in four, a
 * 64-bit value in eight), then extra information and two reserved values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TordeLor.Component.Outlook.Native;

namespace Addin
{
    using IStream = System.Runtime.InteropServices.ComTypes.IStream;

    public sealed class Autocomplete : PersistObject, IRJAutocomplete
    {
        const uint Signature = 0x0DF0ADBA;
        const uint TagNickname = 0x6001001F;
        readonly SessionManager manager;
        List<AutocompleteItem> items = new List<AutocompleteItem>();
        uint major = 0xA, minor = 0x1;
        byte[] extra = new byte[0];

        internal Autocomplete(SessionManager manager)
        {
            this.manager = manager;
        }

        public IRJSessionManager SessionManager { get { return manager; } }
        public void CopyTo(IRJAutocomplete pItem) { throw NotServed(); }
        public IRJAutocomplete Clone() { return new Autocomplete(manager) { items = items.Select(i => (AutocompleteItem)i.Clone()).ToList(), major = major, minor = minor, extra = extra }; }
        public uint Count { get { return (uint)items.Count; } }
        public IRJAutocompleteItem[] Items { get { return items.ToArray(); } }
        public IRJAutocompleteItem GetItemByIndex(int itemIndex) { return items[itemIndex]; }
        public IRJAutocompleteItem GetItemByName(string itemName) { return items.FirstOrDefault(i => string.Equals((string)i.GetProperty(TagNickname), itemName, StringComparison.OrdinalIgnoreCase)); }

        /// <summary>A new entry of this list with the given entry's properties.</summary>
        public IRJAutocompleteItem Create(IRJAutocompleteItem autocompleteItem)
        {
            return autocompleteItem == null ? new AutocompleteItem(manager) : (IRJAutocompleteItem)autocompleteItem.Clone();
        }

        public void GetData(IStream autocompleteStream, bool mode2010)
        {
            MemoryStream data = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(data);
            writer.Write(Signature);
            writer.Write(major);
            writer.Write(minor);
            writer.Write(items.Count);
            foreach (AutocompleteItem item in items)
            {
                writer.Write(item.Values.Count);
                foreach (KeyValuePair<uint, object> property in item.Values)
                {
                    writer.Write(property.Key);
                    writer.Write(1);
                    WriteValue(writer, property.Key, property.Value);
                }
            }
            writer.Write(extra.Length);
            writer.Write(extra);
            writer.Write(0);
            writer.Write(0);
            autocompleteStream.Write(data.ToArray(), (int)data.Length, IntPtr.Zero);
        }

        /// <summary>Reads the list from the stream's start; data that isn't such a list throws.</summary>
        public void SetData(IStream autocompleteStream)
        {
            MemoryStream data = new MemoryStream();
            byte[] buffer = new byte[4096];
            IntPtr read = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
            try
            {
                autocompleteStream.Seek(0, 0, IntPtr.Zero);
                do
                {
                    autocompleteStream.Read(buffer, buffer.Length, read);
                    data.Write(buffer, 0, System.Runtime.InteropServices.Marshal.ReadInt32(read));
                }
                while (System.Runtime.InteropServices.Marshal.ReadInt32(read) > 0);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(read);
            }
            data.Position = 0;
            BinaryReader reader = new BinaryReader(data);
            if (reader.ReadUInt32() != Signature)
            {
                throw new InvalidDataException("Not an autocomplete list.");
            }
            major = reader.ReadUInt32();
            minor = reader.ReadUInt32();
            List<AutocompleteItem> read2 = new List<AutocompleteItem>();
            for (int count = reader.ReadInt32(); count > 0; count--)
            {
                AutocompleteItem item = new AutocompleteItem(manager);
                for (int properties = reader.ReadInt32(); properties > 0; properties--)
                {
                    uint tag = reader.ReadUInt32();
                    reader.ReadInt32();
                    item.SetProperty(tag, ReadValue(reader, tag));
                }
                read2.Add(item);
            }
            extra = reader.ReadBytes(reader.ReadInt32());
            items = read2;
        }

        static void WriteValue(BinaryWriter writer, uint tag, object value)
        {
            switch (tag & 0xFFFF)
            {
                case 0x001E:
                case 0x001F:
                case 0x0102:
                    byte[] bytes = value as byte[] ?? Encoding.Unicode.GetBytes((string)value);
                    writer.Write(bytes.Length);
                    writer.Write(bytes);
                    break;
                case 0x000B: writer.Write((short)((bool)value ? 1 : 0)); break;
                case 0x0003: writer.Write((int)value); break;
                case 0x0014: writer.Write((long)value); break;
                case 0x0040: writer.Write(((DateTime)value).ToFileTimeUtc()); break;
                default: throw new InvalidDataException(string.Format("Property 0x{0:X8} can't be kept in an autocomplete list.", tag));
            }
        }

        static object ReadValue(BinaryReader reader, uint tag)
        {
            switch (tag & 0xFFFF)
            {
                case 0x001E:
                case 0x001F: return Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadInt32()));
                case 0x0102: return reader.ReadBytes(reader.ReadInt32());
                case 0x000B: return reader.ReadInt16() != 0;
                case 0x0003: return reader.ReadInt32();
                case 0x0014: return reader.ReadInt64();
                case 0x0040: return DateTime.FromFileTimeUtc(reader.ReadInt64());
            }
            throw new InvalidDataException(string.Format("Property 0x{0:X8} can't be read from an autocomplete list.", tag));
        }

        /// <summary>Removes the entry at the index; a negative index empties the list.</summary>
        public void Delete(int autocompleteIndex)
        {
            if (autocompleteIndex < 0)
            {
                items.Clear();
            }
            else
            {
                items.RemoveAt(autocompleteIndex);
            }
        }

        /// <summary>Inserts the entry at the index (at the end for a negative one); gives its index.</summary>
        public int Insert(int autocompleteIndex, IRJAutocompleteItem autocompleteItem)
        {
            int index = autocompleteIndex < 0 ? items.Count : autocompleteIndex;
            items.Insert(index, (AutocompleteItem)autocompleteItem);
            return index;
        }

        public IRJAutocompleteItem Replace(int autocompleteIndex, IRJAutocompleteItem autocompleteItem)
        {
            items[autocompleteIndex] = (AutocompleteItem)autocompleteItem;
            return autocompleteItem;
        }
    }

    /// <summary>An autocomplete entry: its properties by tag, in the order they were first set.</summary>
    public sealed class AutocompleteItem : PersistObject, IRJAutocompleteItem
    {
        readonly SessionManager manager;
        internal readonly List<KeyValuePair<uint, object>> Values = new List<KeyValuePair<uint, object>>();

        internal AutocompleteItem(SessionManager manager)
        {
            this.manager = manager;
        }

        public IRJSessionManager SessionManager { get { return manager; } }

        public void CopyTo(IRJPropertyContainer pItem)
        {
            foreach (KeyValuePair<uint, object> value in Values)
            {
                pItem.SetProperty(value.Key, value.Value);
            }
        }

        public IRJPropertyContainer Clone()
        {
            AutocompleteItem copy = new AutocompleteItem(manager);
            CopyTo(copy);
            return copy;
        }

        public bool IsNativeEmpty { get { return Values.Count == 0; } }
        public object Native { get { throw NotServed(); } set { throw NotServed(); } }

        /// <summary>The value of the tag, a text one also under its other text type; null when not set.</summary>
        public object GetProperty(uint itemTag)
        {
            int index = IndexOf(itemTag);
            return index < 0 ? null : Values[index].Value;
        }

        int IndexOf(uint tag)
        {
            uint type = tag & 0xFFFF;
            return Values.FindIndex(v => v.Key == tag || (v.Key >> 16 == tag >> 16 && (type == 0x1E || type == 0x1F) && ((v.Key & 0xFFFF) == 0x1E || (v.Key & 0xFFFF) == 0x1F)));
        }

        /// <summary>Sets the tag's value in the tag's type (a schema's number as a long, its text as text).</summary>
        public void SetProperty(uint itemTag, object itemValue)
        {
            object value = itemValue;
            switch (itemTag & 0xFFFF)
            {
                case 0x0003: value = Convert.ToInt32(itemValue); break;
                case 0x0014: value = Convert.ToInt64(itemValue); break;
                case 0x000B: value = Convert.ToBoolean(itemValue); break;
                case 0x001E:
                case 0x001F: value = Convert.ToString(itemValue); break;
            }
            int index = IndexOf(itemTag);
            if (index < 0)
            {
                Values.Add(new KeyValuePair<uint, object>(itemTag, value));
            }
            else
            {
                Values[index] = new KeyValuePair<uint, object>(itemTag, value);
            }
        }

        public void DeleteProperty(uint propertyTag)
        {
            int index = IndexOf(propertyTag);
            if (index >= 0)
            {
                Values.RemoveAt(index);
            }
        }

        public OutlookPropertyType GetPropertyType(uint itemTag) { return (OutlookPropertyType)(itemTag & 0xFFFF); }
        public object GetProperty(string propertyName) { throw NotServed(); }
        public void SetProperty(string propertyName, object itemValue) { throw NotServed(); }
        public void DeleteProperty(string propertyName) { throw NotServed(); }
        public OutlookPropertyType GetPropertyType(string propertyName) { throw NotServed(); }
        public void LoadProperties(string[] itemProperties) { }
        public void SaveChanges(bool keepOpen) { }
        public IRJNativeProperties Properties { get { return new NativeProperties(this); } }
    }

    /// <summary>An entry's properties as a list.</summary>
    public sealed class NativeProperties : PersistObject, IRJNativeProperties
    {
        readonly AutocompleteItem item;

        internal NativeProperties(AutocompleteItem item)
        {
            this.item = item;
        }

        public void CopyTo(IRJNativeProperties pItem) { throw NotServed(); }
        public IRJNativeProperties Clone() { throw NotServed(); }
        public uint Count { get { return (uint)item.Values.Count; } }
        public IRJProperty[] Items { get { return item.Values.Select(v => (IRJProperty)new Property(v.Key, v.Value)).ToArray(); } }
        public object[] Values { get { return item.Values.Select(v => v.Value).ToArray(); } }
        public IRJColumnCollection Columns { get { throw NotServed(); } }
        public IRJProperty GetItemByTag(uint itemTag) { object value = item.GetProperty(itemTag); return value == null ? null : new Property(itemTag, value); }
        public IRJProperty GetItemByIndex(int itemIndex) { return Items[itemIndex]; }
        public IRJProperty GetItemByName(string itemName) { throw NotServed(); }
        public object Get(uint itemTag) { return item.GetProperty(itemTag); }
        public void Set(uint itemTag, object itemValue) { item.SetProperty(itemTag, itemValue); }
        public void Delete(uint propertyTag) { item.DeleteProperty(propertyTag); }
        public void Update(IRJProperty updateItem) { item.SetProperty(updateItem.Tag, updateItem.Value); }
    }

    /// <summary>One property: its tag and value; its name is the tag in hex.</summary>
    public sealed class Property : IRJProperty
    {
        internal Property(uint tag, object value)
        {
            Tag = tag;
            Value = value;
        }

        public void Free() { }
        public void CopyTo(IRJProperty pItem) { pItem.Value = Value; }
        public IRJProperty Clone() { return new Property(Tag, Value); }
        public void CopyTo(IntPtr nativeValue, IRJAllocator propertyAllocator) { throw PersistObject.NotServed(); }
        public bool IsDirty { get { return false; } }
        public bool IsDeleted { get { return false; } }
        public IRJColumnInfo ColumnInfo { get { throw PersistObject.NotServed(); } }
        public OutlookPropertyType Type { get { return (OutlookPropertyType)(Tag & 0xFFFF); } }
        public uint Tag { get; private set; }
        public int Index { get { throw PersistObject.NotServed(); } }
        public string Name { get { return "0x" + Tag.ToString("X8"); } }
        public object Value { get; set; }
    }
}
