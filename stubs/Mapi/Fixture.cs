/*
 * MAPI stand-in (host): reads the plain XML fixture that describes profiles, message stores,
 * folders, messages and the address book (see Mapi.fixture.xml for the format). Property values
 * are given by MAPI tag; the tag's type decides how the text is read: numbers, true/false,
 * ISO dates, text, and hex for binary (or text when the prop says encoding="utf-8").
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Mapi
{
    internal static class Fixture
    {
        internal const uint PROP_ACCT_ID = 0x00010003;
        internal const uint PROP_ACCT_NAME = 0x0002001F;
        internal const uint PROP_ACCT_USER_DISPLAY_NAME = 0x000B001F;
        internal const uint PROP_ACCT_USER_EMAIL_ADDR = 0x000C001F;
        internal const uint PROP_ACCT_STAMP = 0x000D001F;
        internal const uint PROP_ACCT_SEND_STAMP = 0x000E001F;
        internal const uint PROP_ACCT_IS_EXCH = 0x00120003;
        internal const uint PROP_ACCT_DELIVERY_STORE = 0x00180102;
        internal const uint PROP_ACCT_DELIVERY_FOLDER = 0x00190102;

        internal static Host Load(string path)
        {
            XElement root = XDocument.Load(path).Root;
            Host host = new Host();
            foreach (XElement store in root.Elements("store"))
            {
                host.Stores.Add(LoadStore(store));
            }
            host.AddressBook = LoadAddressBook(root.Element("addressbook"));
            foreach (XElement element in root.Elements("profile"))
            {
                host.Profiles.Add(LoadProfile(element, host));
            }
            return host;
        }

        static Profile LoadProfile(XElement element, Host host)
        {
            Profile profile = new Profile { Name = (string)element.Attribute("name"), IsDefault = (bool?)element.Attribute("default") ?? false };
            foreach (XElement serviceElement in element.Elements("service"))
            {
                Service service = new Service
                {
                    Profile = profile,
                    Name = (string)serviceElement.Attribute("name"),
                    DisplayName = (string)serviceElement.Attribute("display"),
                    ResourceFlags = (int?)serviceElement.Attribute("flags") ?? 0,
                };
                foreach (XElement providerElement in serviceElement.Elements("provider"))
                {
                    Provider provider = new Provider
                    {
                        Service = service,
                        DisplayName = (string)providerElement.Attribute("display") ?? service.DisplayName,
                        ResourceType = (int?)providerElement.Attribute("type") ?? 33,
                        ResourceFlags = (int?)providerElement.Attribute("flags") ?? 0,
                    };
                    string storeName = (string)providerElement.Attribute("store");
                    if (storeName != null)
                    {
                        provider.Store = host.Stores.First(s => s.Name == storeName);
                    }
                    LoadProps(providerElement, provider.Props);
                    service.Providers.Add(provider);
                }
                profile.Services.Add(service);
            }
            foreach (XElement accountElement in element.Elements("account"))
            {
                Account account = new Account();
                account.Props.Set(PROP_ACCT_ID, (int)accountElement.Attribute("id"));
                account.Props.Set(PROP_ACCT_NAME, (string)accountElement.Attribute("name"));
                account.Props.Set(PROP_ACCT_USER_DISPLAY_NAME, (string)accountElement.Attribute("display"));
                account.Props.Set(PROP_ACCT_USER_EMAIL_ADDR, (string)accountElement.Attribute("email"));
                account.Props.Set(PROP_ACCT_STAMP, (string)accountElement.Attribute("stamp") ?? Guid.NewGuid().ToString("N"));
                account.Props.Set(PROP_ACCT_SEND_STAMP, (string)accountElement.Attribute("stamp") ?? Guid.NewGuid().ToString("N"));
                account.Props.Set(PROP_ACCT_IS_EXCH, (bool?)accountElement.Attribute("exchange") == true ? 1 : 0);
                string storeName = (string)accountElement.Attribute("store");
                if (storeName != null)
                {
                    MsgStore store = host.Stores.First(s => s.Name == storeName);
                    account.Props.Set(PROP_ACCT_DELIVERY_STORE, store.EntryId);
                    if (store.Inbox != null)
                    {
                        account.Props.Set(PROP_ACCT_DELIVERY_FOLDER, store.Inbox.EntryId);
                    }
                }
                LoadProps(accountElement, account.Props);
                profile.Accounts.Add(account);
            }
            return profile;
        }

        /// <summary>A store with the folders every new PST has: root, top of folders, deleted items.</summary>
        internal static MsgStore NewStore(string name, string path)
        {
            MsgStore store = new MsgStore { FilePath = path, Uid = StableUid(name + "|" + path) };
            store.Props.Set(Tag.PR_DISPLAY_NAME, name);
            store.Root = new Folder { FolderType = 0 };
            store.Register(store.Root);
            store.Root.Props.Set(Tag.PR_DISPLAY_NAME, string.Empty);
            Folder top = store.Root.AddFolder("Top of Personal Folders", null);
            store.Special["IpmSubtree"] = top;
            store.Special["DeletedItems"] = top.AddFolder("Deleted Items", "IPF.Note");
            Folder finder = store.Root.AddFolder("Search Root", null);
            store.Special["Finder"] = finder;
            return store;
        }

        static MsgStore LoadStore(XElement element)
        {
            MsgStore store = new MsgStore { FilePath = (string)element.Attribute("file"), IsDefault = (bool?)element.Attribute("default") ?? false };
            store.Uid = StableUid((string)element.Attribute("name") + "|" + store.FilePath);
            store.Props.Set(Tag.PR_DISPLAY_NAME, (string)element.Attribute("name"));
            store.Root = new Folder { FolderType = 0 };
            store.Register(store.Root);
            store.Root.Props.Set(Tag.PR_DISPLAY_NAME, string.Empty);
            LoadProps(element, store.Props);
            foreach (XElement folder in element.Elements("folder"))
            {
                LoadFolder(folder, store.Root);
            }
            return store;
        }

        static void LoadFolder(XElement element, Folder parent)
        {
            Folder folder = parent.AddFolder((string)element.Attribute("name"), (string)element.Attribute("class"));
            string role = (string)element.Attribute("role");
            if (role != null)
            {
                parent.Store.Special[role] = folder;
                if (role == "Finder")
                {
                    folder.FolderType = 2;
                }
            }
            LoadProps(element, folder.Props);
            foreach (XElement child in element.Elements())
            {
                if (child.Name == "folder")
                {
                    LoadFolder(child, folder);
                }
                else if (child.Name == "member")
                {
                    PropBag member = new PropBag();
                    string name = (string)child.Attribute("name");
                    member.Set(Tag.PR_MEMBER_ID, name == "Default" ? 0L : name == "Anonymous" ? -1L : (long)folder.Acl.Count + 1);
                    member.Set(Tag.PR_MEMBER_NAME, name);
                    member.Set(Tag.PR_MEMBER_RIGHTS, Convert.ToInt32((string)child.Attribute("rights"), 16));
                    folder.Acl.Add(member);
                }
                else if (child.Name == "message")
                {
                    Message message = new Message { Folder = folder, IsAssociated = (bool?)child.Attribute("associated") ?? false };
                    folder.Store.Register(message);
                    LoadMessage(child, message);
                    (message.IsAssociated ? folder.Associated : folder.Messages).Add(message);
                }
            }
        }

        internal static void LoadMessage(XElement element, Message message)
        {
            message.Props.Set(Tag.PR_MESSAGE_CLASS, (string)element.Attribute("class") ?? "IPM.Note");
            message.Props.Set(Tag.PR_MESSAGE_FLAGS, 1);
            message.Props.Set(Tag.PR_SEARCH_KEY, Guid.NewGuid().ToByteArray());
            LoadProps(element, message.Props, message.Store);
            foreach (XElement recipient in element.Elements("recipient"))
            {
                Recipient row = new Recipient { RowId = message.Recipients.Count };
                LoadProps(recipient, row.Props);
                message.Recipients.Add(row);
            }
            foreach (XElement attachmentElement in element.Elements("attachment"))
            {
                Attachment attachment = new Attachment { Parent = message, Store = message.Store, Number = message.NextAttachment++ };
                LoadProps(attachmentElement, attachment.Props);
                XElement embedded = attachmentElement.Element("message");
                if (embedded != null)
                {
                    attachment.Embedded = new Message { Store = message.Store, Owner = attachment };
                    LoadMessage(embedded, attachment.Embedded);
                }
                message.Attachments.Add(attachment);
            }
        }

        /// <summary>A message written the way LoadMessage reads it.</summary>
        internal static XElement SaveMessage(Message message)
        {
            XElement element = new XElement("message", new XAttribute("class", (string)message.Props.Get(Tag.PR_MESSAGE_CLASS) ?? "IPM.Note"));
            SaveProps(element, message.Props);
            foreach (Recipient recipient in message.Recipients)
            {
                XElement row = new XElement("recipient");
                SaveProps(row, recipient.Props);
                element.Add(row);
            }
            foreach (Attachment attachment in message.Attachments)
            {
                XElement row = new XElement("attachment");
                SaveProps(row, attachment.Props);
                if (attachment.Embedded != null)
                {
                    row.Add(SaveMessage(attachment.Embedded));
                }
                element.Add(row);
            }
            return element;
        }

        static void SaveProps(XElement element, PropBag props)
        {
            foreach (uint tag in props.Tags)
            {
                object value = props.Get(tag);
                string text;
                if (value is byte[])
                {
                    text = string.Concat(((byte[])value).Select(b => b.ToString("X2")).ToArray());
                }
                else if (value is DateTime)
                {
                    text = ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
                }
                else if (value is string[])
                {
                    text = string.Join(";", (string[])value);
                }
                else
                {
                    text = Convert.ToString(value, CultureInfo.InvariantCulture);
                }
                element.Add(new XElement("prop", new XAttribute("tag", "0x" + tag.ToString("X8")), text));
            }
        }

        static AddressBook LoadAddressBook(XElement element)
        {
            AddressBook book = new AddressBook { Uid = StableUid("addressbook") };
            if (element == null)
            {
                return book;
            }
            var entries = new System.Collections.Generic.Dictionary<XElement, AddressEntry>();
            foreach (XElement entryElement in element.Elements())
            {
                AddressEntry entry = book.Add(entryElement.Name == "list");
                LoadProps(entryElement, entry.Props);
                entries[entryElement] = entry;
            }
            foreach (XElement listElement in element.Elements("list"))
            {
                foreach (XElement member in listElement.Elements("member"))
                {
                    entries[listElement].Members.Add(book.Entries.First(e => string.Equals((string)e.Get(Tag.PR_DISPLAY_NAME), member.Value, StringComparison.OrdinalIgnoreCase)));
                }
            }
            return book;
        }

        /// <summary>A uid that stays the same for the same store, so entry ids survive a reload.</summary>
        static Guid StableUid(string key)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(key)));
            }
        }

        static void LoadProps(XElement element, PropBag props)
        {
            LoadProps(element, props, null);
        }

        /// <summary>
        /// A named property (set="guid" with name="..." or id="0x8083", and type="001F") gets its
        /// tag from the store's name map, as GetIDsFromNames gives it.
        /// </summary>
        static void LoadProps(XElement element, PropBag props, MsgStore store)
        {
            foreach (XElement prop in element.Elements("prop"))
            {
                uint tag;
                string set = (string)prop.Attribute("set");
                if (set != null && store != null)
                {
                    string id = (string)prop.Attribute("id");
                    string key = new Guid(set).ToString("N") + ":" + ((string)prop.Attribute("name") ?? "#" + int.Parse(id.Substring(2), NumberStyles.HexNumber));
                    ushort number;
                    if (!store.Names.TryGetValue(key, out number))
                    {
                        number = (ushort)(0x8000 + store.Names.Count);
                        store.Names[key] = number;
                    }
                    tag = ((uint)number << 16) | uint.Parse((string)prop.Attribute("type"), NumberStyles.HexNumber);
                }
                else
                {
                    tag = uint.Parse(((string)prop.Attribute("tag")).Substring(2), NumberStyles.HexNumber);
                }
                props.Set(tag, Parse(tag, prop.Value, (string)prop.Attribute("encoding")));
            }
        }

        static object Parse(uint tag, string text, string encoding)
        {
            switch (tag & 0xFFFF)
            {
                case 0x0003: return int.Parse(text, CultureInfo.InvariantCulture);
                case 0x0005: return double.Parse(text, CultureInfo.InvariantCulture);
                case 0x000B: return bool.Parse(text);
                case 0x0014: return long.Parse(text, CultureInfo.InvariantCulture);
                case 0x0040: return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                case 0x0102:
                    if (encoding != null)
                    {
                        return Encoding.GetEncoding(encoding).GetBytes(text);
                    }
                    return Enumerable.Range(0, text.Length / 2).Select(i => Convert.ToByte(text.Substring(i * 2, 2), 16)).ToArray();
                case 0x101F: return text.Split(';').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
                case 0x1102: return text.Split(';').Select(s => s.Trim()).Where(s => s.Length > 0).Select(h => (byte[])Parse(0x0102, h, null)).ToArray();
            }
            return text;
        }
    }
}
