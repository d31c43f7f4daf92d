/*
 * Native add-in stand-in: the session's address books. The hierarchy under the root container
 * (a new, empty address book) is the global list of the MAPI stand-in's address book and, for the
 * profile's Outlook Address Book service, one book per contacts folder of the profile's stores;
 * their entries are the list's users and lists, and the folders' contacts (their first e-mail
 * address) and distribution lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mapi;
using TordeLor.Component.Outlook.Native;

namespace Addin
{
    public sealed class AddressBook : PersistObject, IRJAddressBook
    {
        const string GlobalListName = "Global Address List";
        const string ContactService = "CONTAB";

        readonly SessionManager manager;
        readonly AddressBook parent;
        readonly Mapi.Folder folder;
        readonly bool isGlobal;
        readonly List<AddressBook> children = new List<AddressBook>();

        AddressBook(SessionManager manager, AddressBook parent, string name, Mapi.Folder folder, bool isGlobal, ulong id)
        {
            this.manager = manager;
            this.parent = parent;
            this.folder = folder;
            this.isGlobal = isGlobal;
            Name = name;
            Id = id;
        }

        /// <summary>The root container with the whole hierarchy below it, numbered depth first.</summary>
        internal static AddressBook Root(SessionManager manager)
        {
            AddressBook root = new AddressBook(manager, null, string.Empty, null, false, 0);
            if (!manager.IsConnected)
            {
                return root;
            }
            ulong id = 1;
            root.children.Add(new AddressBook(manager, null, GlobalListName, null, true, id++));
            foreach (Provider provider in manager.MapiSession.Profile.Services.Where(s => s.Name == ContactService).SelectMany(s => s.Providers))
            {
                AddressBook book = new AddressBook(manager, null, provider.DisplayName, null, false, id++);
                foreach (Mapi.Folder contacts in manager.MapiSession.Profile.Stores.SelectMany(s => Folders(s.Root)).Where(f => "IPF.Contact".Equals(f.Get(Tag.PR_CONTAINER_CLASS))))
                {
                    book.children.Add(new AddressBook(manager, book, contacts.Name, contacts, false, id++));
                }
                root.children.Add(book);
            }
            return root;
        }

        static IEnumerable<Mapi.Folder> Folders(Mapi.Folder folder)
        {
            return new[] { folder }.Concat(folder.Children.SelectMany(Folders));
        }

        IEnumerable<AddressBook> All
        {
            get { return new[] { this }.Concat(children.SelectMany(c => c.All)); }
        }

        /// <summary>The book a check item's path names, from the root down; null when there is none.</summary>
        internal static AddressBook Search(SessionManager manager, IRJCheckItem checkItem)
        {
            AddressBook root = Root(manager), book = root;
            foreach (IRJPathItem item in checkItem.Path)
            {
                switch (item.FolderType)
                {
                    case OutlookFolderType.Account:
                        continue;
                    case OutlookFolderType.Root:
                        book = root;
                        break;
                    case OutlookFolderType.GlobalAddressList:
                    case OutlookFolderType.DefaultAddressBook:
                        book = root.All.FirstOrDefault(b => b.isGlobal);
                        break;
                    case OutlookFolderType.PersonalAddressBook:
                        book = root.All.FirstOrDefault(b => b.folder != null);
                        break;
                    default:
                        book = book.children.FirstOrDefault(b => string.Equals(b.Name, item.Name, StringComparison.OrdinalIgnoreCase));
                        break;
                }
                if (book == null)
                {
                    return null;
                }
            }
            return book;
        }

        public void CopyTo(IRJAddressBook pItem) { throw NotServed(); }
        public IRJAddressBook Clone() { return this; }
        public ulong Id { get; private set; }
        public string Name { get; private set; }
        public string HierarchyPath { get { return parent == null ? Name : parent.HierarchyPath + "\\" + Name; } }
        public string VisiblePath { get { return HierarchyPath; } }

        public byte[] EntryId
        {
            get { return folder != null ? folder.EntryId : isGlobal ? manager.MapiSession.Host.AddressBook.EntryId : null; }
        }

        public byte[] FolderId { get { return folder == null ? null : folder.EntryId; } }
        public byte[] StorageId { get { return folder == null ? null : folder.Store.EntryId; } }
        public byte[] ProviderId { get { throw NotServed(); } }
        public byte[] SectionId { get { throw NotServed(); } }
        public IRJAccount Account { get { return manager.DefaultAccount; } }
        public IRJAddressBook Parent { get { return parent; } }
        public IRJStorageInfo Storage { get { return folder == null ? null : new StorageInfo(manager, folder.Store); } }
        public IRJFolderInfo Folder { get { return folder == null ? null : new FolderInfo(manager, folder); } }
        public uint DisplayType { get { return (uint)(folder != null ? OutlookDisplayType.Folder : OutlookDisplayType.Global); } }
        public uint ContainerFlags { get { throw NotServed(); } }
        public IRJAddressBookCollection AddressBooks { get { return new AddressBookCollection(children); } }

        public void GetItemsCount(bool loadChildren, out uint localCount, out uint serverCount)
        {
            localCount = (uint)(loadChildren ? All : new[] { this }).Sum(b => b.GetItems(null).Length);
            serverCount = 0;
        }

        /// <summary>The book's entries (no restriction is served).</summary>
        public IRJAddressInfo[] GetItems(IRJRestrictionManager getItemsRestriction)
        {
            if (getItemsRestriction != null)
            {
                throw NotServed();
            }
            if (isGlobal)
            {
                return manager.MapiSession.Host.AddressBook.Entries.Select(e => AddressInfo.FromEntry(manager, e, this)).ToArray();
            }
            if (folder != null)
            {
                return folder.Messages.Select(m => AddressInfo.FromContact(manager, m, this)).Where(a => a != null).ToArray();
            }
            return new IRJAddressInfo[0];
        }

        /// <summary>A check item naming this book: the account, then the books from the top down.</summary>
        public IRJCheckItem CreateCheckItem()
        {
            CheckItem item = new CheckItem();
            IRJAccount account = manager.DefaultAccount;
            if (account != null)
            {
                item.AppendPath(account.Name, account.Name, OutlookFolderType.Account, OutlookItemType.Address);
            }
            if (parent == null && Name.Length == 0)
            {
                item.AppendPath(null, null, OutlookFolderType.Root, OutlookItemType.Address);
            }
            foreach (AddressBook book in Chain)
            {
                item.AppendPath(book.Name, book.Name, OutlookFolderType.AddressBook, OutlookItemType.Address);
            }
            return item;
        }

        IEnumerable<AddressBook> Chain
        {
            get { return parent == null ? (Name.Length == 0 ? new AddressBook[0] : new[] { this }) : parent.Chain.Concat(new[] { this }); }
        }

        public IRJSessionManager SessionManager { get { return manager; } set { throw NotServed(); } }
        public void AddPersistObject(IRJPersistObject persistObject) { throw NotServed(); }
    }

    public sealed class AddressBookCollection : PersistObject, IRJAddressBookCollection
    {
        readonly List<AddressBook> books;

        internal AddressBookCollection(List<AddressBook> books)
        {
            this.books = books;
        }

        public void CopyTo(IRJAddressBookCollection pItem) { throw NotServed(); }
        public IRJAddressBookCollection Clone() { return new AddressBookCollection(books.ToList()); }
        public uint Count { get { return (uint)books.Count; } }
        public IRJAddressBook[] Items { get { return books.ToArray(); } }
        public IRJAddressBook GetItemById(byte[] itemId, RJIdType idType) { throw NotServed(); }
        public IRJAddressBook GetItemByIndex(int itemIndex) { return books[itemIndex]; }
        public IRJAddressBook GetItemByName(string itemAccount, string itemName) { return books.FirstOrDefault(b => b.Name == itemName); }
        public IRJAddressBook GetItemByPath(string itemPath) { return books.FirstOrDefault(b => b.HierarchyPath == itemPath); }
    }

    /// <summary>An address: of an address book's entry, of a contact or list, or a new one.</summary>
    public sealed class AddressInfo : PersistObject, IRJAddressInfo
    {
        static readonly string AddressSet = new Guid("00062004-0000-0000-C000-000000000046").ToString("N");
        readonly SessionManager manager;
        AddressBook book;

        internal AddressInfo(SessionManager manager)
        {
            this.manager = manager;
        }

        internal static AddressInfo FromEntry(SessionManager manager, AddressEntry entry, AddressBook book)
        {
            return new AddressInfo(manager)
            {
                book = book,
                EntryId = entry.EntryId,
                DisplayName = (string)entry.Get(Tag.PR_DISPLAY_NAME),
                AddressType = (string)entry.Get(Tag.PR_ADDRTYPE),
                OriginalAddress = (string)entry.Get(Tag.PR_EMAIL_ADDRESS),
                Email = (string)(entry.Get(Tag.PR_SMTP_ADDRESS) ?? entry.Get(Tag.PR_EMAIL_ADDRESS)),
                DisplayType = entry.IsList ? OutlookDisplayType.Distlist : OutlookDisplayType.Mailuser,
                UserType = entry.IsList ? OutlookUserType.Distlist : OutlookUserType.Mailuser,
            };
        }

        /// <summary>A contact's first e-mail address, or a distribution list; null for other items.</summary>
        internal static AddressInfo FromContact(SessionManager manager, Message message, AddressBook book)
        {
            string messageClass = (string)message.Get(Tag.PR_MESSAGE_CLASS);
            AddressInfo address = new AddressInfo(manager) { book = book, EntryId = message.EntryId, DisplayName = (string)message.Get(Tag.PR_DISPLAY_NAME) };
            if (messageClass == "IPM.DistList")
            {
                address.AddressType = "MAPIPDL";
                address.DisplayType = OutlookDisplayType.PrivateDistlist;
                address.UserType = OutlookUserType.Distlist;
                return address;
            }
            string email = (string)Named(message, 0x8083);
            if (messageClass != "IPM.Contact" || email == null)
            {
                return null;
            }
            address.AddressType = (string)Named(message, 0x8082) ?? "SMTP";
            address.OriginalAddress = address.Email = email;
            address.UserType = OutlookUserType.Mailuser;
            return address;
        }

        static object Named(Message message, int id)
        {
            ushort number;
            return message.Store.Names.TryGetValue(AddressSet + ":#" + id, out number) ? message.Get(((uint)number << 16) | 0x001F) : null;
        }

        public void CopyTo(IRJAddressInfo pItem)
        {
            AddressInfo target = (AddressInfo)pItem;
            target.book = book;
            target.EntryId = EntryId;
            target.Type = Type;
            target.DisplayType = DisplayType;
            target.UserType = UserType;
            target.Email = Email;
            target.OriginalAddress = OriginalAddress;
            target.DisplayName = DisplayName;
            target.AddressType = AddressType;
        }

        public IRJAddressInfo Clone()
        {
            AddressInfo copy = new AddressInfo(manager);
            CopyTo(copy);
            return copy;
        }

        public int CompareTo(IRJAddressInfo pItem)
        {
            return string.Compare(Email, pItem.Email, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(DisplayName) ? Email : DisplayName + " [" + AddressType + ":" + Email + "]";
        }

        public byte[] EntryId { get; set; }
        public OutlookAddressType Type { get; set; }
        public OutlookDisplayType DisplayType { get; set; }
        public OutlookUserType UserType { get; set; }
        public string Email { get; set; }
        public string OriginalAddress { get; set; }
        public string DisplayName { get; set; }
        public string AddressType { get; set; }
        public bool IsDeleted { get { return false; } }
        public bool IsGroup { get { return UserType == OutlookUserType.Distlist; } }
        public IRJItem ParentItem { get { throw NotServed(); } }
        public IRJFolderInfo ParentFolder { get { throw NotServed(); } }
        public IRJAddressBook ParentAddressBook { get { return book; } }
        public IRJAddressCollection Members { get { throw NotServed(); } }
        public IRJSessionManager Manager { get { return manager; } }
        public IRJAccount Account { get { return manager.DefaultAccount; } }
        public IRJCheckItem CreateCheckItem() { throw NotServed(); }
        public bool Validate() { return !string.IsNullOrEmpty(Email); }
    }

    public sealed class AddressLoader : PersistObject, IRJAddressLoader
    {
        readonly SessionManager manager;

        internal AddressLoader(SessionManager manager)
        {
            this.manager = manager;
        }

        public byte[] ResolveUser(IRJAddressBook addressBook, string userName, string userEmail, string userType) { throw NotServed(); }
        public byte[] ResolveByEmail(IRJAddressBook addressBook, string userEmail) { throw NotServed(); }
        public string GetMailboxDN(byte[] storeEntryId) { throw NotServed(); }
        public string GetPersonalContactPath(byte[] pathItemEntryId) { throw NotServed(); }
        public IRJAddressInfo SearchAddress(IRJCheckItem checkEmail) { throw NotServed(); }
        public IRJUserInfo SearchUser(IRJAddressInfo userAddressInfo) { throw NotServed(); }
        public IRJAddressEntry GetAddressEntry(IRJAddressBook addressBook, string entryAddress, RJAddressType entryType) { throw NotServed(); }

        public IRJAddressBook DefaultAddressBook
        {
            get { return AddressBook.Root(manager).AddressBooks.Items.FirstOrDefault(); }
        }

        public IRJAddressBook PersonalAddressBook
        {
            get
            {
                CheckItem item = new CheckItem();
                item.AppendPath(null, null, OutlookFolderType.PersonalAddressBook, OutlookItemType.Address);
                return AddressBook.Search(manager, item);
            }
        }

        public IRJAddressBookCollection AddressBooks { get { return AddressBook.Root(manager).AddressBooks; } }
        public IRJSessionManager SessionManager { get { return manager; } set { throw NotServed(); } }
        public void AddPersistObject(IRJPersistObject persistObject) { throw NotServed(); }
    }

    /// <summary>An account of the profile, read by its PROP_ACCT_* values.</summary>
    public sealed class Account : PersistObject, IRJAccount
    {
        readonly Mapi.Account account;

        internal Account(SessionManager manager, Mapi.Account account)
        {
            SessionManager = manager;
            this.account = account;
        }

        public void CopyTo(IRJAccount pItem) { throw NotServed(); }
        public IRJAccount Clone() { return this; }
        public IRJSessionManager SessionManager { get; set; }
        public uint Id { get { return (uint)(int)account.Get(Fixture.PROP_ACCT_ID); } }
        public uint Order { get { throw NotServed(); } }
        public OutlookAccountType Type { get { throw NotServed(); } set { throw NotServed(); } }
        public string Stamp { get { return (string)account.Get(Fixture.PROP_ACCT_STAMP); } }
        public string SendStamp { get { return (string)account.Get(Fixture.PROP_ACCT_SEND_STAMP); } }
        public string Name { get { return (string)account.Get(Fixture.PROP_ACCT_NAME); } set { throw NotServed(); } }
        public string DisplayName { get { return (string)account.Get(Fixture.PROP_ACCT_USER_DISPLAY_NAME); } }
        public byte[] FolderId { get { return (byte[])account.Get(Fixture.PROP_ACCT_DELIVERY_FOLDER); } }
        public byte[] StorageId { get { return (byte[])account.Get(Fixture.PROP_ACCT_DELIVERY_STORE); } }
        public byte[] ServiceId { get { throw NotServed(); } }
        public byte[] SectionId { get { throw NotServed(); } }
        public bool IsExchange { get { return (int)account.Get(Fixture.PROP_ACCT_IS_EXCH) != 0; } }
        public bool IsDefault { get { throw NotServed(); } }
        public IRJAddressBook GlobalAddressList { get { throw NotServed(); } }
        public IRJAddressInfo Address { get { throw NotServed(); } }
        public IRJCheckItem CreateCheckItem() { throw NotServed(); }
    }
}
