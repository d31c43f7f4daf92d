/*
 * Keeps BaseObject key/value pairs both in insertion order and in a dictionary, so that entries
 * can be reached by position or by key. Each mutating method updates the list and the dictionary
 * together, so both always hold the same Item instances. Values read through GetValue pass through
 * ValidateNative, which calls the handler given to the constructor to fill in a value that is
 * missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TordeLor.Engine
{
    public partial class BaseObjectDictionaryList : ICollection
    {
        /// <summary>
        /// ValidateNative returns whatever item.Value holds after this call, so a handler supplies
        /// the value by assigning item.Value.
        /// </summary>
        public delegate void GetNativeValueHandler(Item item);

        readonly Dictionary<BaseObject, Item> itemsByKey;
        readonly List<Item> items;
        readonly GetNativeValueHandler getNativeHandler;

        public BaseObjectDictionaryList(GetNativeValueHandler getNativeHandler)
        {
            this.getNativeHandler = getNativeHandler;
            // Hashing goes through the shared keyComparer, which hashes each key by its Native
            // value rather than by the BaseObject instance.
            itemsByKey = new Dictionary<BaseObject, Item>(keyComparer);
            items = new List<Item>();
        }
		
        static readonly NativeKeyComparer keyComparer = new NativeKeyComparer();
		
        private sealed partial class NativeKeyComparer : System.Collections.Generic.IEqualityComparer<BaseObject>
		{
			/// <summary>
			/// String natives are lower-cased before hashing, so keys that differ only in letter
			/// case get the same hash code; other natives use their own GetHashCode.
			/// </summary>
			public int GetHashCode(BaseObject obj)
			{
			    	string nativeString;
				object native = obj.Native;
				if ((nativeString = (native as string)) != null)
				{
					return nativeString.ToLower().GetHashCode();
				}
				return native.GetHashCode();
			}			
		}        

        public int Count { get { return this.items.Count; } }
        int ICollection.Count { get { return this.items.Count; } }
        bool ICollection.IsSynchronized { get { return false;  } }
        object ICollection.SyncRoot { get { return null; } }

        public virtual void  CopyFrom( BaseObjectDictionaryList src )
        {
            for (int i = 0; i < src.items.Count; ++i)
		Add( src.items[i].Key, src.items[i].Value );
        }

        /// <summary>
        /// For a key already present, a new Item replaces the old one in the same slot, so order is
        /// kept but the old Item's CustomData is dropped. The returned index is where the item now
        /// lives: re-adding the key at index 2 returns 2, while a new key added to a list of 5
        /// returns 5.
        /// </summary>
        public virtual int Add(BaseObject key, BaseObject value)
        {
            Item item = new Item(key, value);
            Item old;
            if (itemsByKey.TryGetValue(key, out old))
            {
                // IndexOf scans the list linearly, so replacing an existing key costs time
                // proportional to the list length.
                int oldIndex = items.IndexOf(old);
                itemsByKey[key] = item;
                items[oldIndex] = item;
                return oldIndex;
            }
            itemsByKey[key] = item;
            items.Add(item);
            return items.Count - 1;
        }

        public virtual bool ContainsKey(BaseObject key)
        {
            return this.itemsByKey.ContainsKey(key);
        }

        public virtual void RemoveAt(int index)
        {
            Item item = this.items[index];
            this.items.RemoveAt(index);
            this.itemsByKey.Remove(item.Key);
        }

        /// <summary>
        /// An existing entry for the key is moved rather than duplicated, and removing it shifts
        /// later items left, so a target past its old slot is decremented. For example, in A,B,C,D,
        /// inserting B at 3 removes B, uses index 2, and gives A,C,B,D.
        /// </summary>
        public virtual void InsertAt(int index, BaseObject key, BaseObject value)
        {
            Item item = new Item(key, value);
            Item old;
            if (itemsByKey.TryGetValue(key, out old))
            {
                int oldIndex = items.IndexOf(old);
                items.RemoveAt(oldIndex);
                if (oldIndex < index) index--;
            }
            itemsByKey[key] = item;
            items.Insert(index, item);
        }

        public virtual bool Remove(BaseObject key)
        {
            bool removed = false;
            Item item;
            if (itemsByKey.TryGetValue(key, out item))
            {
                itemsByKey.Remove(key);
                items.Remove(item);
                removed = true;
            }
            return removed;
        }
        /// <summary>
        /// Unlike GetValue, this returns the stored value as it is, without calling the native
        /// handler.
        /// </summary>
        public virtual bool TryGetValue(BaseObject key, out BaseObject value)
        {
            Item item;
            if (itemsByKey.TryGetValue(key, out item))
            {
                value = item.Value;
                return true;
            }
            value = null;
            return false;
        }

        /// <summary>
        /// An unknown key gives null; a known key's value goes through ValidateNative, which may
        /// fill it in first.
        /// </summary>
        public virtual BaseObject GetValue(BaseObject key)
        {
            Item item;
            if (itemsByKey.TryGetValue(key, out item))
            {
                return this.ValidateNative(item);
            }
            return null;
        }

        /// <summary>
        /// An existing Item is updated in place and keeps its position and CustomData; a new key is
        /// appended through Add, and the fresh Item at the returned index is handed back.
        /// </summary>
        public virtual Item SetValue(BaseObject key, BaseObject value)
        {
            Item item;
            if(itemsByKey.TryGetValue(key, out item))
            {
                item.Value = value;
            }
            else
            {
                int index = Add(key, value);
                item = this.items[index];
            }
            return item;
        }

        public virtual BaseObject GetKey(int index)
        {
            return this.items[index].Key;
        }

        public virtual Item GetItem(int index)
        {
            return this.items[index];
        }

        public virtual Item GetItem(BaseObject key)
        {
            Item item = null;
            this.itemsByKey.TryGetValue(key, out item);
            return item;
        }

        public virtual int GetIndex(BaseObject key)
        {
            Item item = null;
            if (itemsByKey.TryGetValue(key, out item))
                return this.items.IndexOf(item);
            return -1;
        }

        public virtual BaseObject GetValue(int index)
        {
            return this.ValidateNative(this.items[index]);
        }

        /// <summary>
        /// The handler runs only when one was supplied and the value is null or IsNativeNull. The
        /// result is read again from item.Value, so a value assigned by the handler is returned.
        /// Without a handler, a null or native-null value comes back unchanged.
        /// </summary>
        public virtual BaseObject ValidateNative(Item item)
        {
            BaseObject value = item.Value;
            if (this.getNativeHandler != null)
            {
                if (value == null || value.IsNativeNull)
                {
                    this.getNativeHandler(item);
                }
            }
            return item.Value;
        }

        /// <summary>
        /// Only the value changes here and the key stays the same, so the dictionary entry for this
        /// Item stays valid.
        /// </summary>
        public virtual Item SetValue(int index, BaseObject value)
        {
            Item item = this.items[index];
            item.Value = value;

            return item;
        }

        public virtual void SetCustomData(int index, object value)
        {
            var item = this.items[index];
            item.CustomData = value;
        }

        public virtual void Clear()
        {
            this.itemsByKey.Clear();
            this.items.Clear();
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)this.items).CopyTo(array, index);
        }

        /// <summary>
        /// Enumeration yields Item objects in list order, not bare keys or values.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        /// <summary>
        /// One entry is shared by the list and the dictionary. Key is fixed, while Value and
        /// CustomData can change in place.
        /// </summary>
        public class Item
        {
            public readonly BaseObject Key;
            BaseObject value;
            object customData;

            public Item(BaseObject key, BaseObject value)
            {
                this.Key = key;
                this.Value = value;
            } // End of the Constructor for Item  

            public BaseObject Value
            {
                get { return this.value; }
                set { this.value = value; }
            }

            public object CustomData
            {
                get { return this.customData; }
                set { this.customData = value; }
            }
        } // End of the Item Class 

    } // End of the BaseObjectDictionaryList Class 


} // End of the TordeLor.Engine Namespace 
