/*
 * Wraps a native Outlook category (name, color, keyboard shortcut and GUID) as a scripting object,
 * using the same get-and-write-back property pattern. New natives are created through
 * Logon.CreateObject with the Category object type, and predefined ones are cloned. Numbers are
 * exposed as decimals, and the GUID is exposed as text.
 */
using Native = TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
    #region Enums

    #endregion

    #region Objects

    /// <summary>
    /// Scripting wrapper around a native Outlook category.
    /// </summary>
    public class OutlookCategoryObject : BaseObject
    {
        #region Create

        /// <summary>
        /// Gets native category object
        /// </summary>
        /// <param name="obj">Native category</param>
        /// <returns>Native category</returns>
        private static object CreateNative(BaseObject obj)
        {
            Native.IOutlookCategory category = null;
            if (obj == null)
            {
                // CreateObject returns a general object that is cast to the category interface. A
                // result of another type throws InvalidCastException.
                category = (Native.IOutlookCategory)OutlookExecutor.Logon.CreateObject(Native::OutlookObjectType.Category);
            }
            else
            {
                category = ((Native.IOutlookCategory)obj.Native).Clone();
            }
            return category;
        }

        #endregion

        #region Name

        /// <summary>
        /// Gets/Sets category name
        /// </summary>
        [PropertyMetadata(typeof(StringObject), PropertyFlags.Default)]
        public const string PropertyName = "Name";

        private static object GetName(BaseObject obj)
        {
            return NativeObject(obj.Parent).Name;
        }

        private static void SetName(BaseObject objParent, BaseObject newValue)
        {
            Native.IOutlookCategory category = NativeObject(objParent);
            category.Name = newValue.ToString();
            objParent.Native = category;
        }


        #endregion

        #region Color

        /// <summary>
        /// Gets/Sets category color
        /// </summary>
        [PropertyMetadata(typeof(NumericObject), PropertyFlags.Default)]
        public const string PropertyColor = "Color";

        private static object GetColor(BaseObject obj)
        {
            return ((decimal)NativeObject(obj.Parent).Color);
        }

        private static void SetColor(BaseObject objParent, BaseObject newValue)
        {
            Native.IOutlookCategory category = NativeObject(objParent);
            // Unboxes the decimal and truncates it to int, so 5.9 becomes 5; values outside the
            // int range throw OverflowException.
            category.Color = (int)((decimal)newValue.Native);
            objParent.Native = category;
        }

        #endregion

        #region Keyboard Shortcut

        /// <summary>
        /// Gets/Sets category keyboard shortcut
        /// </summary>
        [PropertyMetadata(typeof(NumericObject), PropertyFlags.Default)]
        public const string PropertyKeyboardShortcut = "KeyboardShortcut";

        private static object GetKeyboardShortcut(BaseObject obj)
        {
            return ((decimal)NativeObject(obj.Parent).KeyboardShortcut);
        }

        private static void SetKeyboardShortcut(BaseObject objParent, BaseObject newValue)
        {
            Native.IOutlookCategory category = NativeObject(objParent);
            category.KeyboardShortcut = (int)((decimal)newValue.Native);
            objParent.Native = category;
        }

        #endregion

        #region GUID

        /// <summary>
        /// Gets/Sets category GUID
        /// </summary>
        [PropertyMetadata(typeof(StringObject), PropertyFlags.Default)]
        public const string PropertyGuid = "Guid";

        private static object GetGuid(BaseObject obj)
        {
            // Format "B" writes the GUID as 32 hex digits in hyphenated groups inside braces,
            // {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}.
            return NativeObject(obj.Parent).Guid.ToString("B");
        }

        private static void SetGuid(BaseObject objParent, BaseObject newValue)
        {
            Native.IOutlookCategory account = NativeObject(objParent);
            // System.Guid's string constructor accepts this braced form and the plain hyphenated
            // form; text it cannot read throws FormatException.
            account.Guid = new System.Guid(newValue.ToString());
            objParent.Native = account;
        }

        #endregion


        #region Usages


        /// <summary>
        /// Gets native category object
        /// </summary>
        /// <param name="obj">Object</param>
        /// <returns>Native category</returns>
        public static Native.IOutlookCategory NativeObject(BaseObject obj)
        {
            return (Native.IOutlookCategory)obj.Native;
        }
        #endregion

        #region BaseObject overrides

        /// <summary>
        /// Builds a fresh category whose name is the whole input text, without looking up an
        /// existing category. Color, shortcut and GUID keep whatever CreateObject gave them.
        /// </summary>
        public override void Parse(string path)
        {
            Native.IOutlookCategory item = (Native.IOutlookCategory)OutlookExecutor.Logon.CreateObject(Native::OutlookObjectType.Category);
            item.Name = path;
            Native = (object)item;
        }

        #endregion

    }

    #endregion
}
