/*
 * Defines two script value types: a text value and a variant that wraps one value of another type.
 * StringObject keeps a System.String as its Native. Each attributed name constant is paired with a
 * static getter of matching name that reads the parent object's string and returns a new value.
 * VariantObject keeps another BaseObject as its Native and tags it with a VarEnum through a static
 * map keyed by the wrapped value's runtime type. Its typed getters and setters check that tag or
 * replace the wrapped value, and conversion and comparison pass through to the wrapped value.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using TordeLor.Common;

namespace TordeLor.Engine {
    #region StringObject
    /// <summary>
    /// Script text value. Comparisons ignore case unless either operand has its matchCase flag set.
    /// </summary>
    public class StringObject : BaseObject {
        #region Properties
        [PropertyMetadata(typeof(NumericObject), PropertyFlags.CanRead)]
        public const string PropertySize = "Size";
        /// <summary>
        /// What and With are required and WhatAsChars is optional. When WhatAsChars is true, each
        /// character that occurs anywhere in What is replaced on its own instead of What being
        /// matched as a whole.
        /// </summary>
        [PropertyParameter(0, "What", typeof(StringObject), true)]
        [PropertyParameter(1, "With", typeof(StringObject), true)]
        [PropertyParameter(2, "WhatAsChars", typeof(BooleanObject), false)]
        [PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead)]
        public const string PropertyReplaced = "Replaced";
        /// <summary>
        /// Without a Separator the text is split into lines.
        /// </summary>
        [PropertyParameter(0, "Separator", typeof(StringObject), false)]
        [PropertyParameter(1, "RemoveEmpty", typeof(BooleanObject), false)]
        [PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead | PropertyFlags.List)]
        public const string PropertySplitted = "Splitted";
        [PropertyParameter(0, "Chars", typeof(StringObject), false)]
        [PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead)]
        public const string PropertyTrimmed = "Trimmed";
        [PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead)]
        public const string PropertyLowered = "Lowered";
        [PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead | PropertyFlags.HasInitializer)]
        public const string PropertyMatchCase = "MatchCase";
        /// <summary>
        /// Index is required. When Length is left out, the substring runs to the end of the text.
        /// </summary>
        [PropertyParameter(0, "Index", typeof(NumericObject), true)]
        [PropertyParameter(1, "Length", typeof(NumericObject), false)]
        [PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead)]
        public const string PropertySubstring = "Substring";
        // in-memory stream : convert string to unicode stream
        [PropertyMetadata(typeof(DataObject), PropertyFlags.CanRead)]
        public const string PropertyData = "Data";
        #endregion
        #region Fields
        /// <summary>
        /// Only InitializeMatchCase sets this flag. CompareTo reads it on both operands, so one
        /// case-sensitive side makes the whole comparison case-sensitive.
        /// </summary>
        private bool matchCase;
        #endregion
        /// <summary>
        /// Reuses the other value's string reference when it is a StringObject; otherwise,
        /// including for null, the new value starts as an empty string.
        /// </summary>
        protected static object CreateNative(BaseObject obj) {
            return obj is StringObject ? (string) obj.Native : String.Empty;
        }
        #region Properties Getter & Setter
        protected static object GetSize(BaseObject objProp) {
            // The length is returned as a decimal to match the decimal natives used for numeric
            // parameters such as Index and Length.
            return (decimal)((string)objProp.Parent.Native).Length;
        }
        protected static object GetSubstring(BaseObject objProp) {
            string value = (string) objProp.Parent.Native;
            // The decimal parameter is truncated toward zero, so an Index of 2.7 becomes 2.
            int start = (int) GetParameter<decimal>(objProp, 0);
            // For "Lanro" with Index 2 and no Length, count is 5 - 2 = 3 and the result is "nro".
            int count = objProp.IsParameterEmpty(1) ? value.Length - start : (int) GetParameter<decimal>(objProp, 1);
            try {
                return value.Substring(start, count);
            }
            catch (ArgumentOutOfRangeException e) {
                // A negative index, or a start plus count past the end, becomes a script
                // ErrorObject exception.
                throw new ErrorObject.Exception(e);
            }
        }
        protected static object GetReplaced(BaseObject objProp) {
            string value = (string) objProp.Parent.Native;
            string oldValue = GetParameter<string>(objProp,0);
            // A null With deletes the matched text.
            string newValue = GetParameter<string>(objProp,1)??String.Empty;
            bool? charMatch = GetParameter<bool?>(objProp,2);

            // Trace for "a-b_c" with What "-_": a With of "+" gives "a+b+c". A With of "" deletes
            // each match and leaves i unchanged, so the next character is checked at the same
            // index. A With of "xy" moves i past the inserted text, so the inserted text is never
            // rescanned.
            if (charMatch == true) {
                StringBuilder sb = new StringBuilder(value);
                for (int i=0;i<sb.Length;) {
                    char c = sb[i];
                    if (oldValue.IndexOf(c)>=0) { // match found
                        // A single-character replacement is limited to position i and never
                        // changes the length.
                        if (newValue.Length == 1) {
                            sb.Replace(c, newValue[0], i, 1);
                            i++;
                        }
                        else {
                            sb.Replace(c.ToString(), newValue, i, 1);
                            i += newValue.Length;
                        }
                    }
                    else i++;
                }
                return sb.ToString();
            }
            else
            return value.Replace(oldValue,newValue);
        }
        protected static object GetTrimmed(BaseObject objProp) {
            string value = (string)objProp.Parent.Native;
            // If Chars is missing, Trim receives an empty array and trims white space.
            string chars = GetParameter<string>(objProp,0)??String.Empty;
            // A null or empty value is returned unchanged.
            return !String.IsNullOrEmpty(value)?value.Trim(chars.ToCharArray()):value;
        }
        protected static object GetLowered(BaseObject objProp) {
            string value = (string)objProp.Parent.Native;
            // ToLower uses the current culture's casing rules.
            return !String.IsNullOrEmpty(value)?value.ToLower():value;
        }
        /// <summary>
        /// Trace for "a,,b" with separator ",": the loop adds "a", then "" for the adjacent
        /// separators. The tail step then adds "b". RemoveEmpty leaves out the "" and gives
        /// ["a","b"].
        /// </summary>
        protected static object GetSplitted(BaseObject objProp) {
            IList values = (IList)ListObject.CreateNative(null);

            string value = (string)objProp.Parent.Native;
            string separator = GetParameter<string>(objProp, 0);

            if (!String.IsNullOrEmpty(separator)) {
                bool? removeEmptyValue = GetParameter<bool?>(objProp,1);
                bool removeEmpty = removeEmptyValue.HasValue && removeEmptyValue.Value;

                // read marks the start of the next piece and index marks the next separator found
                // from there.
                int read = 0; 
                int index = 0;
                // An empty value never enters the loop, and read stays 0, so the result is an
                // empty list.
                while (read < value.Length) {
                    index = value.IndexOf(separator,read);
                    if (index == -1) {
                        // With no separator at all, read is still 0 and the whole value becomes
                        // the only item. Once a separator has been seen, the rest is left to the
                        // tail step after the loop.
                        if (read > 0 || removeEmpty && value.Length <= 0) ; // nothing to extract
                        else values.Add(value); // add remaining value
                        break;
                    }
                    else if (index > read) {
                        string str = value.Substring(read, index-read);
                        if (!removeEmpty || str.Length > 0) values.Add(str);
                    }
                    else if (!removeEmpty) values.Add(String.Empty);
                    
                    // Skipping the full separator length lets multi-character separators work.
                    read = index + separator.Length;
                }
                // For "a," the tail is "", so the result is ["a",""], or ["a"] with removeEmpty.
                if (read > 0) { // more characters available.. including the case when final separator is available..
                    string str = value.Substring(read);
                    if (!removeEmpty || str.Length > 0) values.Add(str);
                }
            }
            else { // get by line
                // ReadLine ends lines at \r, \n or \r\n and yields no final empty line. "a\r\nb\n"
                // gives ["a","b"] and "" gives an empty list.
                using (StringReader sr = new StringReader(value)) {
                    string line;
                    do { 
                        line = sr.ReadLine();
                        if (line != null) values.Add(line);
                    }
                    while (line != null);
                }
            }
            return values;
        }
        /// <summary>
        /// Flags the MatchCase property's own StringObject. GetMatchCase fills that object with the
        /// parent's unchanged text, so comparisons made through it are case-sensitive.
        /// </summary>
        protected static void InitializeMatchCase(BaseObject objProp) {
            ((StringObject)objProp).matchCase = true;
        }
        protected static object GetMatchCase(BaseObject objProp) {
            return (string)objProp.Parent.Native;
        }
        protected static object GetData(BaseObject objProp) {
            // Encoding.Unicode is UTF-16 little-endian with no byte-order mark, so "abc" becomes 6
            // bytes.
            byte[] data = Encoding.Unicode.GetBytes((string) objProp.Parent.Native);

            DataStream stream = new DataStream();
            stream.Write(data,0,data.Length);
            return stream;
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Both null and "" count as empty.
        /// </summary>
        public override bool IsEmpty { get { return String.IsNullOrEmpty((string)Native); } }
        public override void Parse(string internalString) {
            Native = internalString;
        }
        /// <summary>
        /// Any text is a valid string, so parsing never fails.
        /// </summary>
        public override bool TryParse(string anyString) {
            Native = anyString;
            return true;
        }
        public override string ToString() {
            return (string) Native;
        }
        public override string GetResolvableFormat(object native) {
            return (string) native;
        }
        public override bool Resolve(Resolvable resolvable) {
            // resolve
            if (resolvable.Format != null) {
                int copy = 0;
                string value = String.Empty;
                for (int i = 0, j = 0; i < resolvable.Format.Length; i++) {
                    // Format must hold no more placeholders than there are References, because j
                    // advances by one for each placeholder.
                    if (resolvable.Format[i] == Resolvable.ReferenceMarker) {
                        if (copy < i) value += resolvable.Format.Substring(copy, i - copy);
                        copy = i+1;

                        // replace with value
                        Reference r = resolvable.References[j++];
                        if (r.IsRegistered) value += r.Value.ConvertTo(typeof(StringObject),null).ToString();
                        else {
                            // If one reference is unregistered, the value is cleared and
                            // resolution reports failure.
                            Native = null;
                            return false; // one reference resolution failed
                        }
                    }
                }
                // Copies the literal text after the last placeholder.
                if (copy < resolvable.Format.Length) value += resolvable.Format.Substring(copy,resolvable.Format.Length-copy);
                Native = value;
            }
            else Native = null;

            // A null Format also ends with a null Native and a false result. An empty resolved
            // string still counts as success.
            return !IsNativeNull;
        }
        /// <summary>
        /// A string target with a StringFormat takes the first regex match and rebuilds it through
        /// the template, or "" if nothing matches. Without a format, the text is copied.
        /// </summary>
        public override BaseObject ConvertTo(Type type, object data) {
            if (type == typeof(StringObject) || type.IsSubclassOf(typeof(StringObject))) {
                // split
                BaseObject obj = BaseObject.Create(type, null, null, null);
                if (data != null) {
                    StringFormat format = (StringFormat) data;
                    obj.Native = ProcessMatch(format.Regex.Match((string) Native), format) ?? String.Empty;
                }
                else obj.Native = (string) Native;
                return obj;
            }
            else if (type.IsSubclassOf(typeof(ListObject))) {
                // convert to list
                ListObject list = (ListObject) Activator.CreateInstance(type);
                // Each successful match adds one item. One scratch StringObject is refilled and
                // passed to New for each match.
                if (data != null) { // format to string list
                    StringObject item = new StringObject(); // use for speedy creation
                    StringFormat format = (StringFormat) data;
                    foreach (Match match in format.Regex.Matches((string) Native)) {
                        string str = ProcessMatch(match, format);
                        if (str != null) {
                            item.Native = str;
                            list.New(item);
                        }
                    }
                }
                else {
                    // Without a format, the list gets this value as its single element.
                    list.New(this);
                }
                return list;
            }
            else {
                // Any other target type parses the text and gives null when TryParse fails.
                BaseObject obj = BaseObject.Create(type, null, null, null);
                if (obj.TryParse((string) Native) == false) return null;
                return obj;
            }
        }
        public override bool CompareTo(BaseObject obj, BlockCondition condition) {
            // String.Compare is culture-sensitive. "Apple" and "apple" are Equal unless either
            // side has matchCase. obj must also be a StringObject.
            int result = String.Compare((string) Native, (string) obj.Native, matchCase == false && ((StringObject)obj).matchCase == false);
            switch (condition) {
                case BlockCondition.Equal: return result == 0;
                case BlockCondition.Greater: return result > 0;
                case BlockCondition.Less: return result < 0;
            }
            // Only Equal, Greater and Less are supported.
            throw new Exception("Unsupported Comparison : " + condition);
        }
        #endregion

        private string ProcessMatch(Match match, StringFormat format) {
            if(match.Success) {
                int copy = 0;
                string value = String.Empty;
                for (int i = 0, j = 0; i < format.Template.Length; i++) {
                    if (format.Template[i] == Resolvable.ReferenceMarker) {
                        if (copy < i) value += format.Template.Substring(copy, i - copy);
                        copy = i+1;
                        value += match.Groups[format.Indexes[j++]+1];
                    }
                }
                if (copy < format.Template.Length) value += format.Template.Substring(copy,format.Template.Length-copy);
                return value;
            }
            // A failed match gives null. ConvertTo turns that into "" for a string and skips it
            // for a list.
            return null;
        }
    }
    #endregion

    #region VariantObject

    /// <summary>
    /// The runtime type of the wrapped value decides the Type tag, and every typed getter checks
    /// it.
    /// </summary>
    public class VariantObject : BaseObject {
        #region Properties
        [PropertyMetadata(typeof(VariantTypeObject), PropertyFlags.CanRead)]
        public const string PropertyType = "Type";
        // boolean
        [PropertyMetadata(typeof(BooleanObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyBoolean = "Boolean";
        // numeric
        [PropertyMetadata(typeof(NumericObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyNumeric = "Numeric";
        // string
        [PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyString = "String";
        // date
        [PropertyMetadata(typeof(DateObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyDate = "Date";
        // data stream
        [PropertyMetadata(typeof(DataObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyData = "Data";
        // list
        [PropertyMetadata(typeof(VariantObject), PropertyFlags.CanRead | PropertyFlags.CanWrite | PropertyFlags.List)]
        public const string PropertyList = "List";
        #endregion
        #region Fields
        /// <summary>
        /// Keys are exact runtime types looked up with GetType. A type not listed here throws
        /// KeyNotFoundException in GetType and GetValue. Parse searches this map in reverse, from
        /// tag to type.
        /// </summary>
        private static readonly Dictionary<Type, VarEnum> variantTypes = new Dictionary<Type, VarEnum>() {
            { typeof(DateObject), VarEnum.VT_DATE },
            { typeof(StringObject), VarEnum.VT_BSTR },
            { typeof(BooleanObject), VarEnum.VT_BOOL },
            { typeof(NumericObject), VarEnum.VT_DECIMAL },
            { typeof(DataObject), VarEnum.VT_STREAM },

            // arrays
            { ListObject.CreateType(typeof(VariantObject)), VarEnum.VT_ARRAY }
        };
        #endregion
        #region Creation
        /// <summary>
        /// Copying builds a new wrapper of the wrapped value's type around CloneNative of its
        /// native. A variant created from nothing holds an empty DataObject, so its type starts as
        /// VT_STREAM.
        /// </summary>
        private static object CreateNative(BaseObject obj) {
            BaseObject clone;
            if (obj != null) {
                clone = BaseObject.Create(obj.Native.GetType(), null, null, null);
                clone.Native = ((BaseObject)obj.Native).CloneNative();
            }
            else clone = new DataObject(); // everything is treated like a generic byte stream
            return clone;
        }
        #endregion
        #region Property Getter & Setter
        private static object GetType(BaseObject objProp) {
            return variantTypes[objProp.Parent.Native.GetType()];
        }
        private static object GetBoolean(BaseObject objProp) {
            return GetValue(objProp, VarEnum.VT_BOOL);
        }
        /// <summary>
        /// Each setter replaces the wrapped value with a new object of the target type holding a
        /// clone of the assigned native. Setting Boolean on a variant that held a string changes
        /// its Type to VT_BOOL.
        /// </summary>
        private static void SetBoolean(BaseObject objParent, BaseObject newValue) {
            BooleanObject boolObj = new BooleanObject();
            boolObj.Native = newValue.CloneNative();
            objParent.Native = boolObj;
        }
        private static object GetNumeric(BaseObject objProp) {
            return GetValue(objProp, VarEnum.VT_DECIMAL);
        }
        private static void SetNumeric(BaseObject objParent, BaseObject newValue) {
            NumericObject obj = new NumericObject();
            obj.Native = newValue.CloneNative();
            objParent.Native = obj;
        }
        private static object GetString(BaseObject objProp) {
            return GetValue(objProp, VarEnum.VT_BSTR);
        }
        private static void SetString(BaseObject objParent, BaseObject newValue) {
            StringObject obj = new StringObject();
            obj.Native = newValue.CloneNative();
            objParent.Native = obj;
        }	
        private static object GetDate(BaseObject objProp) {
            return GetValue(objProp, VarEnum.VT_DATE);
        }
        private static void SetDate(BaseObject objParent, BaseObject newValue) {
            DateObject obj = new DateObject();
            obj.Native = newValue.CloneNative();
            objParent.Native = obj;
        }
        private static object GetData(BaseObject objProp) {
            return GetValue(objProp, VarEnum.VT_STREAM);
        }
        private static void SetData(BaseObject objParent, BaseObject newValue) {           
            DataObject obj = new DataObject();
            obj.Native = newValue.CloneNative();
            objParent.Native = obj;
        }
        private static object GetList(BaseObject objProp) {
            return GetValue(objProp, VarEnum.VT_ARRAY);
        }
        private static void SetList(BaseObject objParent, BaseObject newValue) {
            BaseObject obj = BaseObject.Create(ListObject.CreateType(typeof(VariantObject)), null, null, null);
            obj.Native = newValue.CloneNative();
            objParent.Native = obj;
        }
        /// <summary>
        /// Delete removes the entry at index from the wrapped list.
        /// </summary>
        private static void UpdateList(BaseObject objListProp, UpdatePropertyAction action, object index, ref object native) {
            ListObject list = (ListObject) objListProp.Native;
            switch(action) {
                case UpdatePropertyAction.Insert:
                case UpdatePropertyAction.Replace:
                    break;
                case UpdatePropertyAction.Delete:
                    list.Delete(index);
                    break;
            }
        }
        #endregion
        #region Overrides BaseObject
        public override string ToString() {
            // The text form is the Type property's text, then ':', then the wrapped value's text,
            // which Parse reads back.
            return Properties[PropertyType].ToString() + ':' + Native.ToString();
        }
        public override void Parse(string internalString) {
            // Parse splits at the first colon, so the value part may itself contain colons. If
            // there is no colon, Substring(0,-1) throws, and TryParse turns that into false.
            int sep = internalString.IndexOf(':');
            
            BaseObject type = new VariantTypeObject();
            type.Parse(internalString.Substring(0,sep));

            VarEnum t = (VarEnum) type.Native;
            // Map values are distinct, so at most one entry matches the tag.
            foreach (KeyValuePair<Type,VarEnum> pair in variantTypes) {
                if (pair.Value == t) {
                    type = BaseObject.Create(pair.Key, null, null, null);
                    type.Parse(internalString.Substring(sep+1));
                    Native = type;
                    return;
                }
            }
            // A tag with no entry in the map fails the parse.
            throw new Exception("Can't find a valid variant type with value : " + t);
        }
        public override bool TryParse(string anyString) {
            try { Parse(anyString); } catch { return false; }
            return true;
        }
        public override BaseObject ConvertTo(Type type, object data) {
            // Conversion is carried out entirely by the wrapped value.
            return ((BaseObject) Native).ConvertTo(type, data);
        }
        public override bool CompareTo(BaseObject obj, BlockCondition condition) {
            // obj must also be a variant. The two wrapped values are compared by the left one's
            // rules, so a wrapped string requires a wrapped StringObject on the other side.
            return ((BaseObject) Native).CompareTo((BaseObject) obj.Native, condition);
        }
        #endregion

        /// <summary>
        /// Returns the wrapped value's native, not the wrapper. A variant holding a NumericObject
        /// read as String throws InvalidCastException instead of converting.
        /// </summary>
        private static object GetValue(BaseObject objProp, VarEnum type) {
            BaseObject value = (BaseObject) objProp.Parent.Native;
            if (variantTypes[value.GetType()] != type) throw new InvalidCastException("Incompatible Cast From " + value.GetType().Name);
            return value.Native;
        }
    }
    #endregion
}
