/*
 * Exposes a native address book as a script-visible object with read-only properties declared by
 * the metadata-tagged constants. Each static getter receives a property object whose Parent holds
 * the wrapped native book, which AddressBook casts out of Native. Path and DisplayPath walk up the
 * Parent chain and prepend names so the root comes first. AddressBooks lists child books and can
 * also include every nested level. Parse turns selection text into an item and asks the session
 * manager for the matching book. TryParse wraps Parse and reports failure as false or as an
 * exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TordeLor.Component.Outlook.Native;
using TordeLor.Common;
namespace TordeLor.Engine.Component.Outlook
{
    public class OutlookAddressBookObject : BaseObject
    {
        [PropertyMetadataAttribute(typeof(NumericObject), PropertyFlags.ReadOnly)]
        public const string PropertyId = "Id";

        [PropertyMetadataAttribute(typeof(StringObject), PropertyFlags.ReadOnly)]
        public const string PropertyName = "Name";

        [PropertyMetadataAttribute(typeof(StringObject), PropertyFlags.ReadOnly | PropertyFlags.Enumerable)]
        public const string PropertyPath = "Path";

        [PropertyMetadataAttribute(typeof(StringObject), PropertyFlags.ReadOnly | PropertyFlags.Enumerable)]
        public const string PropertyDisplayPath = "DisplayPath";

        [PropertyMetadataAttribute(typeof(OutlookAddressObject), PropertyFlags.ReadOnly | PropertyFlags.Enumerable)]
        public const string PropertyItems = "Items";

        /// <summary>
        /// Parameter 0, named Recursive, is what GetAddressBooks reads to decide whether nested
        /// books are included.
        /// </summary>
        [PropertyMetadataAttribute(typeof(OutlookAddressBookObject), PropertyFlags.ReadOnly | PropertyFlags.Enumerable), PropertyParameterAttribute(0, "Recursive", typeof(BooleanObject), false)]
        public const string PropertyAddressBooks = "AddressBooks";

        [PropertyMetadataAttribute(typeof(OutlookAddressBookObject), PropertyFlags.ReadOnly)]
        public const string PropertyParent = "Parent";

        [PropertyMetadataAttribute(typeof(OutlookStorageObject), PropertyFlags.ReadOnly)]
        public const string PropertyStorage = "Storage";

        /// <summary>
        /// With no object, a new native address book is created; otherwise the object's existing
        /// native is reused.
        /// </summary>
        private static object CreateNative
        (
            BaseObject obj
        )
        {
            if (null == obj)
            {
                return StaticLoaders.CreateAddressBook();
            }
            return obj.Native;
        }

        private static object GetId
        (
            BaseObject obj
        )
        {
            // The id is cast to decimal to match the NumericObject type declared for Id.
            return (decimal)AddressBook(obj.Parent).Id;
        }

        private static object GetName
        (
            BaseObject obj
        )
        {
            return AddressBook(obj.Parent).Name;
        }

        private static object GetPath
        (
            BaseObject obj
        )
        {
            // Parent books are fetched through comCleaner, so they are scoped to this block; the
            // starting book comes from obj and is not handed to it.
            using (ComCleaner comCleaner = new ComCleaner())
            {
                IRJAddressBook iRJAddressBook = AddressBook(obj.Parent);
                IList result = ListObject.CreateNative(null) as IList;
                // The do-while adds the starting book before any null check, so the list always
                // holds at least one name. It stops at a book whose Parent is null. Inserting at
                // index 0 yields root-first order: Contacts under Mailbox gives [Mailbox,
                // Contacts].
                do
                {
                    result.Insert(0, iRJAddressBook.Name);
                    iRJAddressBook = comCleaner.Get<IRJAddressBook>(iRJAddressBook.Parent);
                }
                while (iRJAddressBook != null);
                return result;
            }
        }

        private static object GetDisplayPath
        (
            BaseObject obj
        )
        {
            using (ComCleaner comCleaner = new ComCleaner())
            {
                IRJAddressBook iRJAddressBook = AddressBook(obj.Parent);
                IList result = ListObject.CreateNative(null) as IList;
                // The account is read before the loop because iRJAddressBook is reassigned and
                // ends as null.
                IRJAccount iRJAccount = comCleaner.Get<IRJAccount>(iRJAddressBook.Account);
                do
                {
                    result.Insert(0, iRJAddressBook.Name);
                    iRJAddressBook = comCleaner.Get<IRJAddressBook>(iRJAddressBook.Parent);
                }
                while (iRJAddressBook != null);
                // The account name is prepended last so it leads the path, and a null or empty
                // name becomes "(none)", giving for example [(none), Mailbox, Contacts].
                result.Insert(0, (String.IsNullOrEmpty(iRJAccount.Name) ? "(none)" : iRJAccount.Name));
                return result;
            }
        }

        private static object GetItems
        (
            BaseObject obj
        )
        {
            using (ComCleaner comCleaner = new ComCleaner())
            {
                IRJAddressBook addressBook = AddressBook(obj.Parent);
                return comCleaner.Items<IRJAddressInfo>(addressBook.GetItems(null)).Wrap(comCleaner);
            }
        }

        private static object GetAddressBooks
        (
            BaseObject objProp
        )
        {
            IList result;
            // Recursive is false when parameter 0 is empty, and otherwise takes its boolean value.
            bool recursive = !objProp.IsParameterEmpty(0) && BaseObject.GetParameter<bool>(objProp, 0);
            IRJAddressBook addressBook = AddressBook(objProp.Parent);
            result = ListObject.CreateNative(null) as IList;
            // Children are appended depth-first into one shared list.
            OutlookAddressBookObject.GetAddressBooksRecursive(addressBook, result, recursive);
            return result;
        }

        private static void GetAddressBooksRecursive
        (
            IRJAddressBook addressBook,
            IList list,
            bool recursive
        )
        {
            using (ComCleaner comCleaner = new ComCleaner())
            {
                IRJAddressBookCollection iRJAddressBookCollection = comCleaner.Get<IRJAddressBookCollection>(addressBook.AddressBooks);
                foreach (IRJAddressBook current in comCleaner.Items<IRJAddressBook>(iRJAddressBookCollection.Items))
                {
                    // Remove takes the child out of comCleaner before it is stored, so the listed
                    // book outlives this block, while the recursive call still reads its children.
                    // Order is pre-order: A with children B (holding C) and D gives [B, C, D].
                    list.Add(comCleaner.Remove<IRJAddressBook>(current));
                    if (recursive)
                    {
                        OutlookAddressBookObject.GetAddressBooksRecursive(current, list, true);
                    }
                }
            }
        }

        private static object GetParent
        (
            BaseObject objProp
        )
        {
            // The native parent is returned as is, which is null for a top-level book.
            return AddressBook(objProp.Parent).Parent;
        }

        private static object GetStorage
        (
            BaseObject objProp
        )
        {
            return NativeObjectsConverter.ToStorage(AddressBook(objProp.Parent).Storage);
        }

        internal static IRJAddressBook AddressBook
        (
            BaseObject obj
        )
        {
            // This is a direct cast, so a Native of another type throws InvalidCastException.
            return (IRJAddressBook)obj.Native;
        }

        /// <summary>
        /// An address-book selection's text (as OutlookAddressConverter writes it) names the book.
        /// </summary>
        public override void Parse
        (
            string internalString
        )
        {
            // If the text yields no item, Native becomes null; otherwise it holds the manager's
            // search result. The parsed item stays scoped to comCleaner.
            using (ComCleaner comCleaner = new ComCleaner())
            {
                IRJCheckItem item = comCleaner.Get<IRJCheckItem>(OutlookAddressConverter.CreateItemFromString(internalString, false));
                base.Native = item == null ? null : StaticLoaders.Manager.SearchAddressBook(item);
            }
        }

        public override bool TryParse
        (
            string anyString
        )
        {
            // The plain overload never throws and reports failure only as false.
            return this.TryParse(anyString, false);
        }

        public bool TryParse
        (
            string anyString,
            bool throwException
        )
        {
            bool result;
            try
            {
                this.Parse(anyString);
                // Parse can finish without finding a book, and that null Native still counts as
                // failure.
                if (!base.IsNativeNull)
                {
                    result = true;
                }
                else
                {
                    if (throwException)
                    {
                        // This FormatException is caught by the handler below, which clears Native
                        // before rethrowing it.
                        throw new FormatException();
                    }
                    result = false;
                }
            }
            catch (Exception ex)
            {
                // Native is cleared on every failure path, so a failed parse leaves no book
                // behind.
                base.Native = null;
                if (throwException)
                {
                    throw ex;
                }
                result = false;
            }
            return result;
        }
    }
}
