/*
 * Equality of dictionary keys, matching their hash codes: text keys compare ignoring case, any
 * other key by its native value's Equals.
 */
namespace TordeLor.Engine
{
    public partial class DictionaryObject
    {
        private sealed partial class KeyComparer
        {
            public new bool Equals(object x, object y)
            {
                return BaseObjectDictionaryList.KeysEqual((BaseObject)x, (BaseObject)y);
            }
        }
    }

    public partial class BaseObjectDictionaryList
    {
        private sealed partial class NativeKeyComparer
        {
            public bool Equals(BaseObject x, BaseObject y)
            {
                return KeysEqual(x, y);
            }
        }

        internal static bool KeysEqual(BaseObject x, BaseObject y)
        {
            object a = x.Native;
            object b = y.Native;
            string text = a as string;
            if (text != null && b is string)
                return string.Compare(text, (string)b, true) == 0;
            return object.Equals(a, b);
        }
    }
}
