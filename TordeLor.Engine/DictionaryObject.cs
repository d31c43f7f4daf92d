/*
 * Scriptable key-value dictionary whose native value is a BaseObjectDictionaryList, an ordered
 * list of pairs reachable both by key and by position. Readers return a value by key, a key or
 * value by position, a key's position, the size or a sorted copy. SetKey inserts or replaces a
 * value by key, and Delete removes one entry or all of them. When the dictionary is itself a
 * property of another object, it reports Insert, Replace or Delete to that owner's update handler
 * before changing its own list.
 */
using System;
using System.Collections.Generic;

namespace TordeLor.Engine
{
    public partial class DictionaryObject : BaseObject
    {
        [PropertyMetadataAttribute(typeof(VariantObject), PropertyFlags.CanRead)]
        [PropertyParameterAttribute(0, "Index", typeof(NumericObject), true)]
        [PropertyParameterAttribute(1, "Key", typeof(BooleanObject), false)]
        public const string PropertyIndex = "Index";

        [PropertyMetadataAttribute(typeof(VariantObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        [PropertyParameterAttribute(0, "Key", typeof(VariantObject), true)]
        public const string PropertyKey = "Key";

        [PropertyMetadataAttribute(typeof(NumericObject), PropertyFlags.CanRead)]
        [PropertyParameterAttribute(0, "Key", typeof(VariantObject), true)]
        public const string PropertyKeyIndex = "KeyIndex";

        [PropertyMetadataAttribute(typeof(NumericObject), PropertyFlags.CanRead)]
        public const string PropertySize = "Size";

        [PropertyMetadataAttribute(typeof(DictionaryObject), PropertyFlags.CanRead)]
        [PropertyParameterAttribute(0, "ByValue", typeof(BooleanObject), false)]
        public const string PropertySorted = "Sorted";

        private static readonly KeyComparer Comparer = new KeyComparer();

        private static object CreateNative(BaseObject obj)
        {
            // Always starts a fresh list; when a source is given, the list is filled from the
            // source's list.
            BaseObjectDictionaryList list = new BaseObjectDictionaryList(null);
            if (obj != null) list.CopyFrom((BaseObjectDictionaryList)obj.Native);
            return list;
        }

        private static object GetIndex(BaseObject objProp)
        {
            BaseObjectDictionaryList list = (BaseObjectDictionaryList)objProp.Parent.Native;

            // The decimal position is truncated to int.
            int i = (int)GetParameter<decimal>(objProp, 0);
            bool? key = GetParameter<bool?>(objProp, 1);

            // A missing or false flag reads the value; only an explicit true reads the key. For
            // example, Index(0, true) returns the key at position 0.
            if (key.HasValue && key.Value) return list.GetKey(i);
            else return list.GetValue(i);
        }

        private static object GetKey(BaseObject objProp)
        {
            BaseObjectDictionaryList list = (BaseObjectDictionaryList)objProp.Parent.Native;
            BaseObject key = GetParameter<BaseObject>(objProp, 0);

            // A null result means the key is absent. It becomes a KeyNotFoundException wrapped in
            // an ErrorObject exception, which gives scripts a System-type error.
            BaseObject value = list.GetValue(key);
            if (value == null) throw new ErrorObject.Exception(new System.Collections.Generic.KeyNotFoundException());

            return value;
        }

        private static object GetKeyIndex(BaseObject objProp)
        {
            BaseObjectDictionaryList list = (BaseObjectDictionaryList)objProp.Parent.Native;
            BaseObject key = GetParameter<BaseObject>(objProp, 0);

            int index = list.GetIndex(key);
            // A result of -1 marks an absent key and is reported the same way as a failed Key
            // lookup.
            if (index == -1) throw new ErrorObject.Exception(new System.Collections.Generic.KeyNotFoundException());

            return (decimal)index;
        }

        private static void SetKey(BaseObject objParent, BaseObject newValue)
        {
            BaseObjectDictionaryList list = (BaseObjectDictionaryList)objParent.Native;
            // The key arrives as parameter 0 of the value being written, not as a separate
            // argument. A copy is stored, so a key bound to a reference keeps the value it had.
            BaseObject parameter = GetParameter<BaseObject>(newValue, 0);
            BaseObject key = Create(parameter.GetType(), null, null, null);
            key.Native = parameter.CloneNative();
            object obj = newValue.Native;

            // The owner learns whether this write replaces an existing key or inserts a new one.
            // obj is passed by reference, so the handler can change what is finally stored.
            if (list.ContainsKey(key))
            {
                // Only a dictionary held as another object's property has an owner to notify; a
                // top-level dictionary goes straight to storing.
                if (objParent.Parent != null) PropertyMetadata.FindBy(objParent.Parent.GetType(), objParent.PropName).UpdateHandler(objParent, UpdatePropertyAction.Replace, key, ref obj);
            }
            else
            {
                if (objParent.Parent != null) PropertyMetadata.FindBy(objParent.Parent.GetType(), objParent.PropName).UpdateHandler(objParent, UpdatePropertyAction.Insert, key, ref obj);
            }

            list.SetValue(key, (BaseObject)obj);
        }

        private static object GetSize(BaseObject objProp)
        {
            BaseObjectDictionaryList list = (BaseObjectDictionaryList)objProp.Parent.Native;

            return (decimal)list.Count;
        }

        private static object GetSorted(BaseObject objProp)
        {
            BaseObjectDictionaryList list = (BaseObjectDictionaryList)objProp.Parent.Native;
            // Zero or one pair is already in order, so a copy of the parent is returned at once.
            if (list.Count <= 1) return CreateNative(objProp.Parent);

            // Sorts by key unless ByValue is explicitly true.
            bool? byValue = GetParameter<bool?>(objProp, 0);
            VariantObject left = new VariantObject();
            VariantObject right = new VariantObject();

            BaseObjectDictionaryList newList = new BaseObjectDictionaryList(null);

            // Insertion sort into a new list: each pair goes before the first entry it is not
            // greater than. For keys 3, 1, 2: 3 goes in alone, 1 goes before 3, then 2 passes 1
            // and lands before 3, giving 1, 2, 3. A tie is placed ahead of the earlier equal item,
            // and the work grows with the square of the size.
            for (int i = 0; i < list.Count; i++)
            {
                BaseObject newKey = list.GetKey(i);
                BaseObject newValue = list.GetValue(i);

                left.Native = (byValue.HasValue && byValue.Value) ? newValue : newKey;

                for (int j = 0; j < newList.Count; j++)
                {
                    BaseObject okValue = newList.GetValue(j);
                    BaseObject okKey = newList.GetKey(j);
                    right.Native = (byValue.HasValue && byValue.Value) ? okValue : okKey;

                    if (!left.CompareTo(right, BlockCondition.Greater))
                    {
                        newList.InsertAt(j, newKey, newValue);
                        // Clearing newKey marks the pair as placed, so it is not appended again
                        // after the loop.
                        newKey = null; // find position
                        break;
                    }
                }

                if (newKey != null) newList.Add(newKey, newValue);
            }
            // The source list is not modified; the caller gets a separate sorted list.
            return newList;
        }

        public override bool IsEmpty
        {
            get { return ((BaseObjectDictionaryList)Native).Count == 0; }
        }

        public override bool CompareTo(BaseObject obj, BlockCondition condition)
        {
            switch (condition)
            {
                case BlockCondition.Contains:
                    {
                        BaseObject target = obj;

                        // A VariantObject is unwrapped, so the test uses the object it holds as
                        // the key.
                        if (obj is VariantObject) target = (BaseObject)((VariantObject)obj).Native;
                        return ((BaseObjectDictionaryList)Native).ContainsKey(target);
                    }
            }
            throw new NotSupportedException(condition + " condition not supported by ListObject.");
        }

        /// <summary>
        /// obj selects what to remove. Null clears everything, a VariantObject removes the key it
        /// wraps, a decimal removes by position and a negative position clears everything. Any
        /// other type throws before anything changes.
        /// </summary>
        internal void Delete(object obj)
        {
            object key = null;

            if (obj == null) key = obj;
            else if (obj is VariantObject) key = (BaseObject)((VariantObject)obj).Native;
            else if (obj is decimal) key = (int)(decimal)obj;
            else throw new NotImplementedException();

            if (Parent != null)
            {
                object dummy = null;
                // The owner is told before the list changes. It receives the resolved key: null
                // for a full clear, an int for a position.
                PropertyMetadata.FindBy(Parent.GetType(), PropName).UpdateHandler(this, UpdatePropertyAction.Delete, key, ref dummy);
            }

            // Without a native list there is nothing to remove, though the owner has already been
            // notified.
            if (!IsNativeNull)
            {
                BaseObjectDictionaryList list = (BaseObjectDictionaryList)Native;

                if (obj == null) list.Clear();
                else if (obj is decimal)
                {
                    int index = (int)(decimal)obj;
                    if (index < 0) list.Clear();
                    else list.RemoveAt(index);
                }
                else list.Remove((BaseObject)key);
            }
        }

        private sealed partial class KeyComparer : System.Collections.IEqualityComparer
        {
            public int GetHashCode(object obj)
            {
                // Text keys are lowercased before hashing, so "Name" and "NAME" share a hash code;
                // any other native uses its own hash.
                object native = ((BaseObject)obj).Native;
                string text = native as string;

                if (text != null) return text.ToLower().GetHashCode();
                return native.GetHashCode();
            }
        }
    }
}
