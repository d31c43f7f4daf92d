/*
 * The MAPI half of OutlookItemProperties: an item's named properties (public strings) listed by
 * name, their values read when first asked for, and values written or deleted by property id.
 */
using System;
using System.Collections.Generic;
using TordeLor.Common;
using TordeLor.Engine;

namespace TordeLor.Component.Outlook.Native
{
    public partial class OutlookItemProperties
    {
        /// <summary>
        /// Lists the item's named properties, without their values.
        /// </summary>
        public virtual unsafe void LoadNames()
        {
            BaseObjectDictionaryList dictionary = new BaseObjectDictionaryList(OnGetNativeValue);
            IMAPIProp* native = _Parent.CreateNative();
            uint[] tags;
            if (native != null && native->GetPropList(0, out tags) >= 0)
            {
                foreach (uint tag in tags)
                {
                    Guid propertySet;
                    string name;
                    int id;
                    if ((tag >> 16) >= 0x8000 && native->GetNamesFromIDs((ushort)(tag >> 16), out propertySet, out name, out id) >= 0
                        && propertySet == OutlookItem.PS_PUBLIC_STRINGS && name != null && GetObjectType(tag) != null)
                    {
                        BaseObject key = BaseObject.Create(typeof(StringObject), null, null, null);
                        key.Native = name;
                        dictionary.SetValue(key, null).CustomData = tag;
                    }
                }
            }
            _Dictionary = dictionary;
        }

        /// <summary>
        /// Lists the named properties with their values.
        /// </summary>
        public virtual void LoadAll()
        {
            LoadNames();
            for (int i = 0; i < _Dictionary.Count; i++)
            {
                _Dictionary.ValidateNative(_Dictionary.GetItem(i));
            }
        }

        unsafe void OnGetNativeValue(BaseObjectDictionaryList.Item item)
        {
            uint tag = (uint)item.CustomData;
            IMAPIProp* native = _Parent.CreateNative();
            object value = null;
            int hr = Module1.MAPI_E_NOT_FOUND;
            switch (tag & 0xFFFF)
            {
                case 0x0003:
                    int number = 0;
                    hr = Module1.GetLongProp(native, tag, ref number);
                    value = (decimal)number;
                    break;
                case 0x000B:
                    int flag = 0;
                    hr = Module1.GetLongProp(native, tag, ref flag);
                    value = flag != 0;
                    break;
                case 0x001F:
                    string text = null;
                    hr = Module1.GetStringProp(native, tag, ref text);
                    value = text;
                    break;
                case 0x0040:
                    double date = 0;
                    hr = Module1.GetDateProp(native, tag, ref date);
                    value = date;
                    break;
                case 0x0102:
                    byte[] data = null;
                    hr = Module1.GetBinaryProp(native, tag, ref data);
                    if (data != null)
                    {
                        DataStream stream = new DataStream();
                        stream.Write(data, 0, data.Length);
                        stream.Position = 0;
                        value = stream;
                    }
                    break;
            }
            if (hr >= 0)
            {
                BaseObject result = BaseObject.Create(GetObjectType(tag), null, null, null);
                result.Native = value;
                item.Value = result;
            }
        }

        static Type GetObjectType(uint tag)
        {
            switch (tag & 0xFFFF)
            {
                case 0x0003: return typeof(NumericObject);
                case 0x000B: return typeof(BooleanObject);
                case 0x001F: return typeof(StringObject);
                case 0x0040: return typeof(DateObject);
                case 0x0102: return typeof(DataObject);
            }
            return null;
        }

        /// <summary>
        /// The tag of the named property, registered with the value's type when it is new.
        /// </summary>
        unsafe uint GetPropertyId(string name, BaseObject value)
        {
            uint tag = 0;
            int hr = Module1.GetNamedPropTag(_Parent.CreateNative(), OutlookItem.PS_PUBLIC_STRINGS, name, (ushort)GetValueType(value), true, ref tag);
            if (hr < 0)
            {
                DebugWriter.COMException("failed: named property " + name, hr);
            }
            return tag;
        }

        /// <summary>
        /// Writes value, converted to the property's type, and returns what was written.
        /// </summary>
        unsafe BaseObject UpdatePropertyValue(uint pid, BaseObject value)
        {
            BaseObject valid = GetValidObject(GetObjectType(pid), value);
            IMAPIProp* native = _Parent.CreateNative();
            int hr;
            switch (pid & 0xFFFF)
            {
                case 0x0003:
                    hr = Module1.SetLongProp(native, pid, (int)(decimal)valid.Native);
                    break;
                case 0x000B:
                    hr = Module1.SetLongProp(native, pid, (bool)valid.Native ? 1 : 0);
                    break;
                case 0x0040:
                    hr = Module1.SetDateProp(native, pid, (double)valid.Native);
                    break;
                case 0x0102:
                    hr = Module1.SetBinaryProp(native, pid, ((DataStream)valid.Native).ToArray());
                    break;
                default:
                    hr = Module1.SetStringProp(native, pid, (string)valid.Native);
                    break;
            }
            if (hr < 0)
            {
                DebugWriter.COMException("failed: set named property", hr);
            }
            _Parent.IsDirty = true;
            return valid;
        }

        unsafe void DeleteItem(BaseObjectDictionaryList.Item item)
        {
            int hr = Module1.DeleteProp(_Parent.CreateNative(), (uint)item.CustomData);
            if (hr < 0)
            {
                DebugWriter.COMException(Res.StrOutlookCannotDeleteProperty, hr);
            }
            _Parent.IsDirty = true;
        }
    }
}
