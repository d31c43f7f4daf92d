/*
 * Keeps the named properties of a parent mail item in a dictionary that is built on first use.
 * Each key is a string object holding the property name, and each entry's CustomData holds the
 * numeric property id. Reads look up the entry and return its text. Writes either insert or
 * replace, depending on whether the name is already present. Deletes remove the underlying
 * property and can also drop the dictionary entry.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TordeLor.Engine;
using Microsoft.VisualC;

namespace TordeLor.Component.Outlook.Native
{
    public partial class OutlookItemProperties : IOutlookItemProperties
    {
        /// <summary>
        /// Parent item; Replace asks it to create its native object before any property is written.
        /// </summary>
        private OutlookItem _Parent;
        /// <summary>
        /// Stays null until ObjectDictionary is first read.
        /// </summary>
        private BaseObjectDictionaryList _Dictionary;

        public OutlookItemProperties(OutlookItem parent)
        {
            _Parent = parent;
        }

        #region IOutlookItemProperties Members

        public virtual BaseObjectDictionaryList ObjectDictionary
        {
            get
            {
                // Loading happens only while the field is null, so later reads reuse the same
                // list.
                if (_Dictionary == null)
                {
                    this.LoadNames();
                }
                return _Dictionary;
            }
        }

        public virtual string GetStringValue(string name)
        {
            // Wraps the name in a StringObject, the only key type Insert accepts.
            BaseObject key = BaseObject.Create(typeof(StringObject), null, null, null);
            key.Native = name;
            BaseObjectDictionaryList.Item item = this.ObjectDictionary.GetItem(key);
            // A missing name and a value that fails validation both give an empty string; only a
            // present value that is not a string throws.
            if (item == null)
            {
                return String.Empty;
            }
            BaseObject propertyValue = ObjectDictionary.ValidateNative(item);
            if (propertyValue == null)
            {
                return String.Empty;
            }
            if (!(item.Value is StringObject))
            {
                throw new Exception("Invalid value type: string require");
            }
            return (string)item.Value.Native;
        }

        public virtual void SetStringValue(string name, BaseObject value)
        {
            BaseObject key = BaseObject.Create(typeof(StringObject), null, null, null);
            key.Native = name;
            // Existing names go through Replace so they keep the property id already stored in
            // their entry.
            if (this.ObjectDictionary.ContainsKey(key))
            {
                this.Replace(key, value);
            }
            else
            {
                this.Insert(key, value);
            }
        }

        public virtual BaseObject Insert(BaseObject key, BaseObject value)
        {
            // Keys of any other type fall through to the exception.
            if (key is StringObject)
            {
                string name = (string)key.Native;
                uint pid = this.GetPropertyId(name, value);
                this.UpdatePropertyValue(pid, value);
                // The pid is stored in CustomData because Replace later casts it back to uint to
                // write the value; Insert itself always returns null.
                ObjectDictionary.SetValue(key, value).CustomData = pid;
                return null;
            }
            throw new Exception("Invalid property key type.");
        }

        public virtual unsafe BaseObject Replace(BaseObject key, BaseObject value)
        {
            BaseObjectDictionaryList.Item valueItem = this.ObjectDictionary.GetItem(key);
            if (valueItem != null)
            {
                // The native object must exist before UpdatePropertyValue writes to it.
                _Parent.CreateNative(); //create this.native if not created yet!
                BaseObject propertyValue = this.UpdatePropertyValue((uint)valueItem.CustomData, value);
                // There are three cases. An existing value object is updated in place with a
                // cloned native, so anyone holding it sees the new value. An empty entry takes the
                // object returned by UpdatePropertyValue if that differs from the caller's.
                // Otherwise a new object of the same type gets a clone, so the entry never shares
                // the caller's instance.
                if (valueItem.Value != null)
                {
                    valueItem.Value.Native = value.CloneNative();
                }
                else if (value != propertyValue)
                {
                    valueItem.Value = propertyValue;
                }
                else
                {
                    valueItem.Value = BaseObject.Create(value.GetType(), null, null, null);
                    valueItem.Value.Native = value.CloneNative();
                }
                return valueItem.Value;
            }
            // Replace never adds a missing key; that is Insert's job.
            throw new Exception("Invalid property key: " + (string)key.Native);
        }

        public virtual void Delete(BaseObject key, [MarshalAs(UnmanagedType.U1)] bool removeDictionary)
        {
            BaseObjectDictionaryList.Item valueItem = this.ObjectDictionary.GetItem(key);
            if (valueItem != null)
            {
                this.DeleteItem(valueItem);
                // When removeDictionary is false, the entry stays listed after its property is
                // deleted.
                if (removeDictionary)
                {
                    this.ObjectDictionary.Remove(key);
                }
                return;
            }
            throw new ErrorObject.Exception(new Exception("Invalid property key: " + (string)key.Native));
        }

        public virtual void DeleteAt(int index, [MarshalAs(UnmanagedType.U1)] bool removeDictionary)
        {
            // Looks up by position; RemoveAt below uses the same index.
            BaseObjectDictionaryList.Item valueItem = this.ObjectDictionary.GetItem(index);
            if (valueItem != null)
            {
                this.DeleteItem(valueItem);
                if (removeDictionary)
                {
                    this.ObjectDictionary.RemoveAt(index);
                }
                return;
            }
            throw new Exception("Invalid property index: " + index);
        }

        #endregion IOutlookItemProperties Members

        /// <summary>
        /// Checks run in order and the first match wins; for example, a BooleanObject returns 11.
        /// Any other kind throws.
        /// </summary>
        private uint GetValueType(BaseObject value)
        {
            if (value is NumericObject)
            {
                return 3;
            }
            if (value is BooleanObject)
            {
                return 11;
            }
            if (value is StringObject)
            {
                return 31;
            }
            if (value is DateObject)
            {
                return 64;
            }
            if (value is DataObject)
            {
                return 258;
            }
            throw new Exception("Unsupported property value type:" + value.GetType().Name);
        }

        private BaseObject GetValidObject(Type type, BaseObject obj)
        {
            // Only an exact type match is returned unchanged; a subclass still goes through
            // ConvertTo, and a null result throws.
            if (obj.GetType() == type)
            {
                return obj;
            }
            BaseObject ret = obj.ConvertTo(type, null);
            if (ret == null)
            {
                throw new Exception("Cannot convert property from: " + type.Name + " to:" + obj.GetType().Name);
            }
            return ret;
        }
    }
}
