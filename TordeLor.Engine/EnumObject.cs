/*
 * Base for enum values whose native value is one entry of a fixed set registered per subclass.
 * Each concrete subclass registers parallel name and value arrays once, in its static constructor,
 * through EnumObject<T>.Initialize. Every instance then maps between name and value by matching
 * index in those arrays, and the Id property reads or writes that name.
 */
using System;
using System.Collections.Generic;

namespace TordeLor.Engine
{
    public abstract class EnumObject : BaseObject
    {
        [PropertyMetadataAttribute(typeof(StringObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyId = "Id";

        /// <summary>
        /// Keyed by the concrete subclass type. For one type the two arrays are parallel, so Ids[i]
        /// names Values[i].
        /// </summary>
        protected static readonly Dictionary<Type, string[]> InternalIds = new Dictionary<Type, string[]>();
        protected static readonly Dictionary<Type, object[]> InternalValues = new Dictionary<Type, object[]>();

        protected static object GetId(BaseObject obj)
        {
            return ((EnumObject)obj.Parent).ToString();
        }

        protected static void SetId(BaseObject objParent, BaseObject newValue)
        {
            // An Id matching no registered name becomes a KeyNotFoundException wrapped in an
            // ErrorObject exception.
            if (!((EnumObject)objParent).TryParse(newValue.ToString())) throw new ErrorObject.Exception(new System.Collections.Generic.KeyNotFoundException());
        }

        public string[] Ids { get { return InternalIds[GetType()]; } } 

        public object[] Values { get { return InternalValues[GetType()]; } }

        public static EnumObject Create(Type type)
        {
            return (EnumObject)Activator.CreateInstance(type);
        }

        public override void Parse(string internalString)
        {
            // Matching is exact and case-sensitive. An unknown name gives index -1, and reading
            // Values[-1] throws IndexOutOfRangeException.
            Native = Values[Array.IndexOf(Ids, internalString)];
        }

        public override bool TryParse(string anyString)
        {
            int i = Array.IndexOf(Ids, anyString);
            if (i >= 0)
            {
                Native = Values[i];
                return true;
            }
            else return false;
        }

        public override string ToString()
        {
            // Finds the native's position using Equals and returns the name at that index.
            return Ids[Array.IndexOf(Values, Native)];
        }

        public override bool CompareTo(BaseObject obj, BlockCondition condition)
        {
            switch (condition)
            {
                case BlockCondition.Equal:
                    return Native.Equals(obj.Native);
            }
            throw new Exception("obsolete");
        }

        public override BaseObject ConvertTo(Type type, object data)
        {
            if (type == typeof(StringObject))
            {
                if (data != null) throw new NotImplementedException();
                else return new StringObject { Native = ToString() };
            }
            // Conversions to any type other than StringObject yield null.
            return null;
        }
    }

    public abstract class EnumObject<T> : EnumObject
        where T : EnumObject
    {
        protected static void Initialize<TEnum>()
        {
            InternalIds[typeof(T)] = Enum.GetNames(typeof(TEnum));
            // Enum.GetNames and Enum.GetValues list members in the same order, so names and boxed
            // values stay paired by index.
            InternalValues[typeof(T)] = Array.ConvertAll<TEnum, object>((TEnum[])Enum.GetValues(typeof(TEnum)), delegate(TEnum obj) { return obj; });
        }

        protected static void Initialize(object[] values, string[] ids = null)
        {
            InternalValues[typeof(T)] = values;
            // Without explicit names, each value's ToString text becomes its name.
            if (ids == null) ids = Array.ConvertAll<object, string>(values, delegate(object value) { return value.ToString(); });
            InternalIds[typeof(T)] = ids;
        }

        protected static object CreateNative(BaseObject obj, int defaultValueIndex)
        {
            // A new instance takes the registered value at the given index; a copy reuses the
            // source's native value.
            if (obj == null) return InternalValues[typeof(T)][defaultValueIndex];
            else return obj.Native;
        }
    }
}
