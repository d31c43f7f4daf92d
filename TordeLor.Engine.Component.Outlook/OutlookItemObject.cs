/*
 * Exposes an IOutlookItem, held in Native, as a scripting object. Each public constant names a
 * property, and its attribute gives the value type and access flags. Protected static methods with
 * matching names read, write or update that property. Getters receive the property object and
 * reach the item through its Parent, while setters receive the owning object and cast the new
 * value's Native. Type-specific views throw an ErrorObject.Exception when the item's ItemType does
 * not match. ClearNative releases the wrapped item before the base class clears it.
 */
namespace TordeLor.Engine.Component.Outlook
{
    using TordeLor;
    using TordeLor.Engine;
    using TordeLor.Common;
    using System;
    using TordeLor.Component.Outlook.Native;

    public class OutlookItemObject : BaseObject
    {
        /// <summary>
        /// ProducibleField properties have both a Get and a Set method below, and ReadOnly ones
        /// have only a Get. Attachments, Categories and Properties also have an Update method that
        /// changes one element at a time.
        /// </summary>
        [PropertyMetadata(typeof(DateObject), PropertyFlags.ProducibleField)]
        public const string PropertyDate = "Date";
        [PropertyMetadata(typeof(OutlookImportanceObject), PropertyFlags.ProducibleField)]
        public const string PropertyPriority = "Priority";
        [PropertyMetadata(typeof(BooleanObject), PropertyFlags.ProducibleField)]
        public const string PropertyIsSent = "IsSent";
        [PropertyMetadata(typeof(BooleanObject), PropertyFlags.ProducibleField)]
        public const string PropertyIsRead = "IsRead";
        [PropertyMetadata(typeof(BooleanObject), PropertyFlags.ProducibleField)]
        public const string PropertyIsSubmit = "IsSubmit";
        [PropertyMetadata(typeof(OutlookFolderObject), PropertyFlags.ReadOnly)]
        public const string PropertyFolder = "Folder";
        [PropertyMetadata(typeof(OutlookAccountObject), PropertyFlags.ReadOnly)]
        public const string PropertyAccount = "Account";
        [PropertyParameter(0, "IncludeHidden", typeof(BooleanObject), false), PropertyMetadata(typeof(OutlookAttachmentObject), PropertyFlags.CollectionReadOnly)]
        public const string PropertyAttachments = "Attachments";
        [PropertyMetadata(typeof(StringObject), PropertyFlags.CollectionReadOnly)]
        public const string PropertyCategories = "Categories";
        [PropertyMetadata(typeof(TordeLor.Engine.DictionaryObject), PropertyFlags.ProducibleField)]
        public const string PropertyProperties = "Properties";
        [PropertyMetadata(typeof(NumericObject), PropertyFlags.ReadOnly)]
        public const string PropertySize = "Size";
        [PropertyMetadata(typeof(DataObject), PropertyFlags.ReadOnly)]
        public const string PropertyEntryId = "EntryId";
        [PropertyMetadata(typeof(OutlookItemTypeObject), PropertyFlags.ReadOnly)]
        public const string PropertyItemType = "ItemType";
        [PropertyMetadata(typeof(OutlookAppointmentObject), PropertyFlags.ReadOnly)]
        public const string PropertyAppointment = "Appointment";
        [PropertyMetadata(typeof(OutlookContactObject), PropertyFlags.ReadOnly)]
        public const string PropertyContact = "Contact";
        [PropertyMetadata(typeof(OutlookTaskObject), PropertyFlags.ReadOnly)]
        public const string PropertyTask = "Task";
        [PropertyMetadata(typeof(OutlookNoteObject), PropertyFlags.ReadOnly)]
        public const string PropertyNote = "Note";
        [PropertyMetadata(typeof(OutlookJournalObject), PropertyFlags.ReadOnly)]
        public const string PropertyJournal = "Journal";
        [PropertyMetadata(typeof(OutlookMessageObject), PropertyFlags.ReadOnly)]
        public const string PropertyMessage = "Message";

        /// <summary>
        /// When no object is given, a new item is created through the executor's logon. Otherwise
        /// the object's existing native value is returned.
        /// </summary>
        protected static object CreateNative(BaseObject obj)
        {
            if (obj == null)
            {
                return OutlookUtils.CreateItem(OutlookExecutor.Logon);
            }
            return obj.Native;
        }

        protected static object GetProperties(BaseObject obj)
        {
            // Returns the item's property dictionary, reached through the Parent of the property
            // object.
            return OutlookItemObject.Item(obj.Parent).ObjectProperties.ObjectDictionary;
        }

        /// <summary>
        /// This method has no body, so assigning the whole value changes nothing on the item.
        /// </summary>
        protected static void SetProperties(BaseObject objParent, BaseObject newValue)
        {
        }

        /// <summary>
        /// Create and Replace pass key and value to the item's ObjectProperties and write the
        /// returned object back into native, so the caller ends up holding what the item stored.
        /// Delete accepts either a BaseObject key or an int position, and any other key throws
        /// NotImplementedException. Other actions do nothing.
        /// </summary>
        protected static void UpdateProperties(BaseObject objList, UpdatePropertyAction action, object key, ref object native)
        {
            IOutlookItem item = OutlookItemObject.Item(objList.Parent);
            switch (action)
            {
                case UpdatePropertyAction.Create:
                    native = item.ObjectProperties.Insert((BaseObject)key, (BaseObject)native);
                    break;
                case UpdatePropertyAction.Replace:
                    native = item.ObjectProperties.Replace((BaseObject)key, (BaseObject)native);
                    break;
                case UpdatePropertyAction.Delete:
                    if (key is BaseObject)
                    {
                        item.ObjectProperties.Delete((BaseObject)key, false);
                    }
                    else
                    {
                        if (key is int)
                        {
                            item.ObjectProperties.DeleteAt((int)key, false);
                        }
                        else
                        {
                            throw new NotImplementedException();
                        }
                    }
                    break;
            }
        }

        protected static object GetFolder(BaseObject obj)
        {
            return OutlookItemObject.Item(obj.Parent).ParentFolder;
        }

        protected static object GetAccount(BaseObject obj)
        {
            // When the item has no account, this raises an ErrorObject.Exception wrapping a plain
            // Exception instead of returning null.
            IOutlookAccountInfo account = OutlookItemObject.Item(obj.Parent).Account;
            if (account == null)
            {
                throw new ErrorObject.Exception(new Exception("Account isn't present"));
            }
            return account;
        }

        protected static object GetAppointment(BaseObject obj)
        {
            // Each type view checks ItemType first, so the cast below only runs on a matching
            // item. A mismatch raises an ErrorObject.Exception.
            IOutlookItem item = OutlookItemObject.Item(obj.Parent);
            if (item.ItemType != OutlookItemType.Appointment)
            {
                throw new ErrorObject.Exception(new Exception("Current item isn't appointment"));
            }
            return (IOutlookAppointment)item;
        }

        protected static object GetContact(BaseObject obj)
        {
            IOutlookItem item = OutlookItemObject.Item(obj.Parent);
            if (item.ItemType != OutlookItemType.Contact)
            {
                throw new ErrorObject.Exception(new Exception("Current item isn't contact"));
            }
            return (IOutlookContact)item;
        }

        protected static object GetTask(BaseObject obj)
        {
            IOutlookItem item = OutlookItemObject.Item(obj.Parent);
            if (item.ItemType != OutlookItemType.Task)
            {
                throw new ErrorObject.Exception(new Exception("Current item isn't task"));
            }
            return (IOutlookTask)item;
        }

        protected static object GetNote(BaseObject obj)
        {
            IOutlookItem item = OutlookItemObject.Item(obj.Parent);
            if (item.ItemType != OutlookItemType.Note)
            {
                throw new ErrorObject.Exception(new Exception("Current item isn't note"));
            }
            return (IOutlookNote)item;
        }

        protected static object GetJournal(BaseObject obj)
        {
            IOutlookItem item = OutlookItemObject.Item(obj.Parent);
            if (item.ItemType != OutlookItemType.JournalEntry)
            {
                throw new ErrorObject.Exception(new Exception("Current item isn't journal entry"));
            }
            return (IOutlookJournal)item;
        }

        protected static object GetMessage(BaseObject obj)
        {
            IOutlookItem item = OutlookItemObject.Item(obj.Parent);
            // Both Message and MailAttachment items pass this check, and both are cast to
            // IOutlookMessage.
            if ((item.ItemType != OutlookItemType.Message) && (item.ItemType != OutlookItemType.MailAttachment))
            {
                throw new ErrorObject.Exception(new Exception("Current item isn't message"));
            }
            return (IOutlookMessage)item;
        }

        protected static object GetSize(BaseObject obj)
        {
            // Size is converted to decimal before it is boxed, so callers always get a decimal.
            return (decimal)OutlookItemObject.Item(obj.Parent).Size;
        }

        protected static object GetEntryId(BaseObject obj)
        {
            // Wraps the entry id bytes in a new DataStream. A null EntryId throws
            // NullReferenceException at Length.
            DataStream stream = new DataStream();
            byte[] entryId = OutlookItemObject.Item(obj.Parent).EntryId;
            stream.Write(entryId, 0, entryId.Length);
            return stream;
        }

        protected static object GetIsSent(BaseObject obj)
        {
            return OutlookItemObject.Item(obj.Parent).IsSent;
        }

        protected static void SetIsSent(BaseObject objParent, BaseObject newValue)
        {
            // A setter receives the owning object itself, so Item is called on objParent, not on a
            // Parent. The unboxing cast needs newValue.Native to be a boxed bool, or it throws
            // InvalidCastException. Native is then set again to the same item.
            IOutlookItem item = OutlookItemObject.Item(objParent);
            item.IsSent = (bool)newValue.Native;
            objParent.Native = item;
        }

        protected static object GetIsRead(BaseObject obj)
        {
            return OutlookItemObject.Item(obj.Parent).IsRead;
        }

        protected static void SetIsRead(BaseObject objParent, BaseObject newValue)
        {
            IOutlookItem item = OutlookItemObject.Item(objParent);
            item.IsRead = (bool)newValue.Native;
            objParent.Native = item;
        }

        protected static object GetIsSubmit(BaseObject obj)
        {
            return OutlookItemObject.Item(obj.Parent).IsSubmit;
        }

        protected static void SetIsSubmit(BaseObject objParent, BaseObject newValue)
        {
            IOutlookItem item = OutlookItemObject.Item(objParent);
            item.IsSubmit = (bool)newValue.Native;
            objParent.Native = item;
        }

        protected static object GetDate(BaseObject obj)
        {
            return OutlookItemObject.Item(obj.Parent).Date;
        }

        protected static void SetDate(BaseObject objParent, BaseObject newValue)
        {
            IOutlookItem item = OutlookItemObject.Item(objParent);
            // The cast unboxes, so Native must hold exactly a double. A boxed int or decimal
            // throws InvalidCastException even though the number could be converted.
            item.Date = (double)newValue.Native;
            objParent.Native = item;
        }

        protected static object GetPriority(BaseObject obj)
        {
            return OutlookItemObject.Item(obj.Parent).Importance;
        }

        protected static void SetPriority(BaseObject objParent, BaseObject newValue)
        {
            IOutlookItem item = OutlookItemObject.Item(objParent);
            // Unboxing to an enum accepts either a boxed OutlookImportance or a boxed value of its
            // underlying integer type. Anything else throws InvalidCastException.
            item.Importance = (OutlookImportance)newValue.Native;
        }

        protected static object GetItemType(BaseObject obj)
        {
            return OutlookItemObject.Item(obj.Parent).ItemType;
        }

        protected static object GetAttachments(BaseObject objProp)
        {
            IOutlookItem item = OutlookItemObject.Item(objProp.Parent);
            // An empty parameter gives false without being read, so GetParameter runs only when a
            // value was supplied.
            bool includeHidden = !objProp.IsParameterEmpty(0) && BaseObject.GetParameter<bool>(objProp, 0);
            return OutlookUtils.CreateListObject(item.GetAttachments(includeHidden));
        }

        protected static void SetAttachments(BaseObject objParent, BaseObject newValue)
        {
        }

        protected static void UpdateAttachments(BaseObject objList, UpdatePropertyAction action, object key, ref object native)
        {
            // A null key becomes index -1. A non-null key must be a boxed int, or the cast throws.
            int index = key == null ? -1 : (int)key;
            IOutlookItem item = OutlookItemObject.Item(objList.Parent);
            switch (action)
            {
                case UpdatePropertyAction.Create:
                    // With a negative index, the result of CreateAttachment replaces native. With
                    // an explicit index, the result is dropped and native keeps the value that was
                    // passed in. For example, a null key gives -1, so the created attachment comes
                    // back through native.
                    if (index < 0)
                    {
                        native = item.CreateAttachment(index, (IOutlookAttachment)native);
                    }
                    else
                    {
                        item.CreateAttachment(index, (IOutlookAttachment)native);
                    }
                    break;
                case UpdatePropertyAction.Replace:
                    native = item.ReplaceAttachment(index, (IOutlookAttachment)native);
                    break;
                case UpdatePropertyAction.Delete:
                    item.DeleteAttachment(index);
                    break;
            }
        }

        protected static object GetCategories(BaseObject objProp)
        {
            IOutlookItem item = OutlookItemObject.Item(objProp.Parent);
            return OutlookUtils.CreateListObject(item.Categories);
        }

        protected static void SetCategories(BaseObject objParent, BaseObject newValue)
        {
        }

        protected static void UpdateCategories(BaseObject objList, UpdatePropertyAction action, object key, ref object native)
        {
            // The key follows the same rule as in UpdateAttachments: null becomes -1, and any
            // other key must be an int.
            int index = key == null ? -1 : (int)key;
            IOutlookItem item = OutlookItemObject.Item(objList.Parent);
            switch (action)
            {
                case UpdatePropertyAction.Create:
                    // Create and Replace need a category string in native. A null value throws
                    // NotImplementedException, and a value that is not a string throws
                    // InvalidCastException at the cast.
                    if (native == null)
                    {
                        throw new NotImplementedException();
                    }
                    item.CreateCategory(index, (string)native);
                    break;
                case UpdatePropertyAction.Replace:
                    if (native == null)
                    {
                        throw new NotImplementedException();
                    }
                    item.ReplaceCategory(index, (string)native);
                    break;
                case UpdatePropertyAction.Delete:
                    item.DeleteCategory(index);
                    break;
            }
        }

        public static IOutlookItem Item(BaseObject obj)
        {
            // A null Native gives null, and a Native of any other type throws
            // InvalidCastException.
            return (IOutlookItem)obj.Native;
        }

        public override BaseObject ConvertTo(Type type, object data)
        {
            // Only OutlookItemObject or a subclass is accepted. The new object gets the same
            // Native reference, so both objects wrap one item.
            if ((type == typeof(OutlookItemObject)) || type.IsSubclassOf(typeof(OutlookItemObject)))
            {
                BaseObject converted = BaseObject.Create(type, null, null, null);
                converted.Native = base.Native;
                return converted;
            }
            throw new Exception("Type is incorrect");
        }

        public override void Restore(BlockDataCollection data)
        {
            IOutlookItem item = (IOutlookItem)base.Native;
        }

        protected override void ClearNative()
        {
            // The wrapped item is released only when one is present, and the base clear runs in
            // either case.
            if (!base.IsNativeNull)
            {
                IOutlookItem item = (IOutlookItem)base.Native;
                item.ReleaseInternalObject(true, true);
            }
            base.ClearNative();
        }
    }
}
