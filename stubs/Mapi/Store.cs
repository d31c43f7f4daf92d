/*
 * MAPI stand-in (host): the in-memory data behind the MAPI interfaces. Profiles hold services,
 * providers and accounts; message stores hold a folder tree whose folders hold messages (and
 * associated, hidden messages); messages hold recipients and attachments; every object keeps its
 * properties in a bag keyed by MAPI property tag. Entry ids are 4 flag bytes, the store's 16-byte
 * uid and a 4-byte object number. Messages are transacted: an opened message is a draft that
 * SaveChanges writes back. Everything is loaded from the fixture file (Fixture.cs) and lives for
 * the process; nothing is written back to the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

// The native add-in's stand-in (stubs/Addin) serves its IRJ* objects over this same store.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("TordeLor.Component.Outlook.Addin")]

namespace Mapi
{
    /// <summary>Property tags the stand-in computes or looks at.</summary>
    internal static class Tag
    {
        public const uint PR_ENTRYID = 0x0FFF0102;
        public const uint PR_OBJECT_TYPE = 0x0FFE0003;
        public const uint PR_RECORD_KEY = 0x0FF90102;
        public const uint PR_STORE_ENTRYID = 0x0FFB0102;
        public const uint PR_STORE_RECORD_KEY = 0x0FFA0102;
        public const uint PR_PARENT_ENTRYID = 0x0E090102;
        public const uint PR_DISPLAY_NAME = 0x3001001F;
        public const uint PR_ADDRTYPE = 0x3002001F;
        public const uint PR_EMAIL_ADDRESS = 0x3003001F;
        public const uint PR_COMMENT = 0x3004001F;
        public const uint PR_SEARCH_KEY = 0x300B0102;
        public const uint PR_SMTP_ADDRESS = 0x39FE001F;
        public const uint PR_DISPLAY_TYPE = 0x39000003;
        public const uint PR_RECIPIENT_TYPE = 0x0C150003;
        public const uint PR_ROWID = 0x30000003;
        public const uint PR_INSTANCE_KEY = 0x0FF60102;
        public const uint PR_DEPTH = 0x30050003;
        public const uint PR_MESSAGE_CLASS = 0x001A001F;
        public const uint PR_SUBJECT = 0x0037001F;
        public const uint PR_MESSAGE_FLAGS = 0x0E070003;
        public const uint PR_MESSAGE_SIZE = 0x0E080003;
        public const uint PR_MESSAGE_SIZE_EXTENDED = 0x0E080014;
        public const uint PR_HASATTACH = 0x0E1B000B;
        public const uint PR_DISPLAY_TO = 0x0E04001F;
        public const uint PR_DISPLAY_CC = 0x0E03001F;
        public const uint PR_DISPLAY_BCC = 0x0E02001F;
        public const uint PR_MESSAGE_RECIPIENTS = 0x0E12000D;
        public const uint PR_MESSAGE_ATTACHMENTS = 0x0E13000D;
        public const uint PR_LAST_MODIFICATION_TIME = 0x30080040;
        public const uint PR_CREATION_TIME = 0x30070040;
        public const uint PR_MESSAGE_DELIVERY_TIME = 0x0E060040;
        public const uint PR_CLIENT_SUBMIT_TIME = 0x00390040;
        public const uint PR_CONTAINER_CLASS = 0x3613001F;
        public const uint PR_FOLDER_TYPE = 0x36010003;
        public const uint PR_CONTENT_COUNT = 0x36020003;
        public const uint PR_CONTENT_UNREAD = 0x36030003;
        public const uint PR_SUBFOLDERS = 0x360A000B;
        public const uint PR_ASSOC_CONTENT_COUNT = 0x36170003;
        public const uint PR_DEFAULT_STORE = 0x3400000B;
        public const uint PR_STORE_SUPPORT_MASK = 0x340D0003;
        public const uint PR_MDB_PROVIDER = 0x34140102;
        public const uint PR_RESOURCE_FLAGS = 0x30090003;
        public const uint PR_PROVIDER_UID = 0x300C0102;
        public const uint PR_SERVICE_UID = 0x3D0C0102;
        public const uint PR_SERVICE_NAME = 0x3D09001F;
        public const uint PR_PROVIDER_DISPLAY = 0x3006001F;
        public const uint PR_RESOURCE_TYPE = 0x3E030003;
        public const uint PR_DEFAULT_PROFILE = 0x3D04000B;
        public const uint PR_PST_PATH = 0x6700001F;
        public const uint PR_PROFILE_OFFLINE_STORE_PATH = 0x6610001F;
        public const uint PR_IPM_SUBTREE_ENTRYID = 0x35E00102;
        public const uint PR_IPM_OUTBOX_ENTRYID = 0x35E20102;
        public const uint PR_IPM_WASTEBASKET_ENTRYID = 0x35E30102;
        public const uint PR_IPM_SENTMAIL_ENTRYID = 0x35E40102;
        public const uint PR_FINDER_ENTRYID = 0x35E70102;
        public const uint PR_IPM_APPOINTMENT_ENTRYID = 0x36D00102;
        public const uint PR_IPM_CONTACT_ENTRYID = 0x36D10102;
        public const uint PR_IPM_JOURNAL_ENTRYID = 0x36D20102;
        public const uint PR_IPM_NOTE_ENTRYID = 0x36D30102;
        public const uint PR_IPM_TASK_ENTRYID = 0x36D40102;
        public const uint PR_IPM_DRAFTS_ENTRYID = 0x36D70102;
        public const uint PR_ATTACH_NUM = 0x0E210003;
        public const uint PR_ATTACH_SIZE = 0x0E200003;
        public const uint PR_ATTACH_METHOD = 0x37050003;
        public const uint PR_ATTACH_DATA_BIN = 0x37010102;
        public const uint PR_ATTACH_DATA_OBJ = 0x3701000D;
        public const uint PR_MEMBER_ID = 0x66710014;
        public const uint PR_MEMBER_NAME = 0x6672001F;
        public const uint PR_MEMBER_RIGHTS = 0x66730003;

        /// <summary>The special folders a store names, by fixture role, with the tag that holds each.</summary>
        public static readonly Dictionary<string, uint> SpecialFolders = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        {
            { "IpmSubtree", PR_IPM_SUBTREE_ENTRYID }, { "Outbox", PR_IPM_OUTBOX_ENTRYID },
            { "DeletedItems", PR_IPM_WASTEBASKET_ENTRYID }, { "SentItems", PR_IPM_SENTMAIL_ENTRYID },
            { "Finder", PR_FINDER_ENTRYID }, { "Calendar", PR_IPM_APPOINTMENT_ENTRYID },
            { "Contacts", PR_IPM_CONTACT_ENTRYID }, { "Journal", PR_IPM_JOURNAL_ENTRYID },
            { "Notes", PR_IPM_NOTE_ENTRYID }, { "Tasks", PR_IPM_TASK_ENTRYID }, { "Drafts", PR_IPM_DRAFTS_ENTRYID },
        };
    }

    /// <summary>Anything a table row can be read from.</summary>
    internal interface IPropSource
    {
        object Get(uint tag);
    }

    /// <summary>Property values keyed by property id; PT_STRING8 and PT_UNICODE read each other.</summary>
    internal sealed class PropBag : IPropSource
    {
        readonly Dictionary<ushort, KeyValuePair<uint, object>> values = new Dictionary<ushort, KeyValuePair<uint, object>>();

        public object Get(uint tag)
        {
            KeyValuePair<uint, object> stored;
            if (!values.TryGetValue((ushort)(tag >> 16), out stored))
            {
                return null;
            }
            return Coerce(stored.Key, stored.Value, tag);
        }

        internal static object Coerce(uint storedTag, object value, uint wantedTag)
        {
            uint stored = storedTag & 0xFFFF, wanted = wantedTag & 0xFFFF;
            if (stored == wanted || wanted == 0)
            {
                return value is byte[] ? ((byte[])value).Clone() : value;
            }
            if ((stored == 0x1E || stored == 0x1F) && (wanted == 0x1E || wanted == 0x1F))
            {
                return value;
            }
            return null;
        }

        public void Set(uint tag, object value)
        {
            if ((tag & 0xFFFF) == 0x001E)
            {
                tag = (tag & 0xFFFF0000u) | 0x001F;
            }
            values[(ushort)(tag >> 16)] = new KeyValuePair<uint, object>(tag, value is byte[] ? ((byte[])value).Clone() : value);
        }

        public bool Remove(uint tag)
        {
            return values.Remove((ushort)(tag >> 16));
        }

        public IEnumerable<uint> Tags
        {
            get { return values.Values.Select(v => v.Key).ToList(); }
        }

        public int Size
        {
            get
            {
                int size = 0;
                foreach (KeyValuePair<uint, object> value in values.Values)
                {
                    size += value.Value is string ? ((string)value.Value).Length * 2 : value.Value is byte[] ? ((byte[])value.Value).Length : 8;
                }
                return size;
            }
        }

        public PropBag Clone()
        {
            PropBag copy = new PropBag();
            foreach (KeyValuePair<ushort, KeyValuePair<uint, object>> value in values)
            {
                copy.values[value.Key] = value.Value;
            }
            return copy;
        }
    }

    /// <summary>An object with properties and, inside a store, an entry id.</summary>
    public abstract class MapiObject : IPropSource
    {
        internal PropBag Props = new PropBag();
        internal MsgStore Store;
        internal uint Nid;

        internal abstract int ObjectType { get; }

        internal virtual byte[] EntryId
        {
            get { return Store.MakeEntryId(Nid); }
        }

        public virtual object Get(uint tag)
        {
            switch (tag)
            {
                case Tag.PR_ENTRYID: return EntryId;
                case Tag.PR_OBJECT_TYPE: return ObjectType;
                case Tag.PR_STORE_ENTRYID: return Store == null ? null : Store.EntryId;
                case Tag.PR_STORE_RECORD_KEY: return Store == null ? null : Store.Uid.ToByteArray();
                case Tag.PR_INSTANCE_KEY: return EntryId;
            }
            return Props.Get(tag);
        }

        internal virtual int Set(uint tag, object value)
        {
            Props.Set(tag, value);
            return MapiCodes.S_OK;
        }

        internal virtual int SaveChanges()
        {
            return MapiCodes.S_OK;
        }

        /// <summary>Named properties live in the store's name map; ids start at 0x8000.</summary>
        internal virtual Dictionary<string, ushort> NameMap
        {
            get { return Store.Names; }
        }
    }

    /// <summary>The loaded fixture: profiles, stores and the address book.</summary>
    internal sealed class Host : MapiObject
    {
        internal static Host Current;
        internal readonly List<Profile> Profiles = new List<Profile>();
        internal readonly List<MsgStore> Stores = new List<MsgStore>();
        internal AddressBook AddressBook;

        internal const string FixtureVariable = "TORDELOR_MAPI_FIXTURE";

        /// <summary>The fixture named by TORDELOR_MAPI_FIXTURE, else Mapi.fixture.xml beside this assembly.</summary>
        internal static string FixturePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(FixtureVariable);
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetDirectoryName(typeof(Host).Assembly.Location), "Mapi.fixture.xml");
                }
                return path;
            }
        }

        internal static void Load(string path)
        {
            Current = Fixture.Load(path);
        }

        internal override int ObjectType
        {
            get { return 0; }
        }

        internal override byte[] EntryId
        {
            get { return null; }
        }

        internal Profile DefaultProfile
        {
            get { return Profiles.FirstOrDefault(p => p.IsDefault) ?? Profiles.FirstOrDefault(); }
        }

        internal Profile FindProfile(string name)
        {
            return Profiles.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Finds the store, folder or message an entry id names, in any loaded store.</summary>
        internal MapiObject Find(byte[] entryId)
        {
            if (entryId == null || entryId.Length < 24)
            {
                return null;
            }
            Guid uid = MsgStore.UidOf(entryId);
            MsgStore store = Stores.FirstOrDefault(s => s.Uid == uid);
            if (store != null)
            {
                return store.Find(BitConverter.ToUInt32(entryId, 20));
            }
            return AddressBook != null && AddressBook.Uid == uid ? AddressBook.Find(BitConverter.ToUInt32(entryId, 20)) : null;
        }
    }

    internal sealed class Profile : IPropSource
    {
        internal string Name;
        internal bool IsDefault;
        internal readonly List<Service> Services = new List<Service>();
        internal readonly List<Account> Accounts = new List<Account>();

        public object Get(uint tag)
        {
            switch (tag & 0xFFFF0000u)
            {
                case Tag.PR_DISPLAY_NAME & 0xFFFF0000u: return Name;
                case Tag.PR_DEFAULT_PROFILE & 0xFFFF0000u: return IsDefault;
            }
            return null;
        }

        internal IEnumerable<MsgStore> Stores
        {
            get { return Services.SelectMany(s => s.Providers).Where(p => p.Store != null).Select(p => p.Store); }
        }
    }

    internal sealed class Service : IPropSource
    {
        internal Profile Profile;
        internal string Name;
        internal string DisplayName;
        internal Guid Uid = Guid.NewGuid();
        internal int ResourceFlags;
        internal readonly List<Provider> Providers = new List<Provider>();

        public object Get(uint tag)
        {
            switch (tag)
            {
                case Tag.PR_SERVICE_NAME: return Name;
                case Tag.PR_DISPLAY_NAME: return DisplayName;
                case Tag.PR_SERVICE_UID: return Uid.ToByteArray();
                case Tag.PR_RESOURCE_FLAGS: return ResourceFlags;
                case Tag.PR_INSTANCE_KEY: return Uid.ToByteArray();
            }
            return null;
        }
    }

    /// <summary>A provider row; its profile-section properties (PST path, mailbox...) are in Props.</summary>
    internal sealed class Provider : IPropSource
    {
        internal Service Service;
        internal string DisplayName;
        internal Guid Uid = Guid.NewGuid();
        internal int ResourceType = 33;
        internal int ResourceFlags;
        internal MsgStore Store;
        internal readonly PropBag Props = new PropBag();

        public object Get(uint tag)
        {
            switch (tag)
            {
                case Tag.PR_PROVIDER_DISPLAY:
                case Tag.PR_DISPLAY_NAME: return DisplayName;
                case Tag.PR_PROVIDER_UID: return Uid.ToByteArray();
                case Tag.PR_SERVICE_UID: return Service.Uid.ToByteArray();
                case Tag.PR_RESOURCE_TYPE: return ResourceType;
                case Tag.PR_RESOURCE_FLAGS: return ResourceFlags;
                case Tag.PR_ENTRYID:
                case Tag.PR_STORE_ENTRYID: return Store == null ? null : Store.EntryId;
                case Tag.PR_PST_PATH: return Store == null || Store.FilePath == null ? Props.Get(tag) : Store.FilePath;
                case Tag.PR_INSTANCE_KEY: return Uid.ToByteArray();
            }
            return Props.Get(tag);
        }
    }

    /// <summary>An account of the profile, read through IOlkAccount by PROP_ACCT_* tags.</summary>
    internal sealed class Account : IPropSource
    {
        internal readonly PropBag Props = new PropBag();

        public object Get(uint tag)
        {
            return Props.Get(tag);
        }
    }

    internal sealed class MsgStore : MapiObject
    {
        internal Guid Uid = Guid.NewGuid();
        internal string FilePath;
        internal bool IsDefault;
        internal int SupportMask = 0x00040000 | 0x0001 | 0x0002 | 0x0004 | 0x0008 | 0x0010 | 0x0020;
        internal Folder Root;
        internal readonly Dictionary<string, Folder> Special = new Dictionary<string, Folder>(StringComparer.OrdinalIgnoreCase);
        internal readonly Dictionary<uint, MapiObject> Objects = new Dictionary<uint, MapiObject>();
        internal readonly Dictionary<string, ushort> Names = new Dictionary<string, ushort>();
        uint nextNid = 1;

        internal MsgStore()
        {
            Store = this;
        }

        internal override int ObjectType
        {
            get { return 1; }
        }

        internal static Guid UidOf(byte[] entryId)
        {
            byte[] uid = new byte[16];
            Array.Copy(entryId, 4, uid, 0, 16);
            return new Guid(uid);
        }

        internal byte[] MakeEntryId(uint nid)
        {
            byte[] entryId = new byte[24];
            Array.Copy(Uid.ToByteArray(), 0, entryId, 4, 16);
            Array.Copy(BitConverter.GetBytes(nid), 0, entryId, 20, 4);
            return entryId;
        }

        internal string Name
        {
            get { return (string)Props.Get(Tag.PR_DISPLAY_NAME); }
        }

        internal uint Register(MapiObject item)
        {
            item.Store = this;
            item.Nid = nextNid++;
            Objects[item.Nid] = item;
            return item.Nid;
        }

        internal MapiObject Find(uint nid)
        {
            MapiObject item;
            return nid == 0 ? this : Objects.TryGetValue(nid, out item) ? item : null;
        }

        internal Folder Inbox
        {
            get
            {
                Folder inbox;
                return Special.TryGetValue("Inbox", out inbox) ? inbox : null;
            }
        }

        public override object Get(uint tag)
        {
            switch (tag)
            {
                case Tag.PR_RECORD_KEY: return Uid.ToByteArray();
                case Tag.PR_DEFAULT_STORE: return IsDefault;
                case Tag.PR_STORE_SUPPORT_MASK: return SupportMask;
                case Tag.PR_MDB_PROVIDER: return new Guid("4154494D-B2D1-11D0-8D96-00A0C9080D47").ToByteArray();
            }
            foreach (KeyValuePair<string, uint> special in Tag.SpecialFolders)
            {
                Folder folder;
                if (special.Value == tag && special.Value < Tag.PR_IPM_APPOINTMENT_ENTRYID && Special.TryGetValue(special.Key, out folder))
                {
                    return folder.EntryId;
                }
            }
            return base.Get(tag);
        }
    }

    internal sealed class Folder : MapiObject
    {
        internal Folder Parent;
        internal readonly List<Folder> Children = new List<Folder>();
        internal readonly List<Message> Messages = new List<Message>();
        internal readonly List<Message> Associated = new List<Message>();
        /// <summary>The folder's permission rows (PR_MEMBER_ID, _NAME, _RIGHTS, _ENTRYID), as Exchange's ACL table.</summary>
        internal readonly List<PropBag> Acl = new List<PropBag>();
        internal int FolderType = 1;

        internal override int ObjectType
        {
            get { return 3; }
        }

        internal string Name
        {
            get { return (string)Props.Get(Tag.PR_DISPLAY_NAME); }
        }

        public override object Get(uint tag)
        {
            switch (tag)
            {
                case Tag.PR_RECORD_KEY: return EntryId;
                case Tag.PR_PARENT_ENTRYID: return (Parent ?? this).EntryId;
                case Tag.PR_FOLDER_TYPE: return FolderType;
                case Tag.PR_CONTENT_COUNT: return Messages.Count;
                case Tag.PR_ASSOC_CONTENT_COUNT: return Associated.Count;
                case Tag.PR_CONTENT_UNREAD: return Messages.Count(m => ((int)(m.Get(Tag.PR_MESSAGE_FLAGS) ?? 0) & 1) == 0);
                case Tag.PR_SUBFOLDERS: return Children.Count > 0;
                case Tag.PR_MESSAGE_SIZE: return Messages.Sum(m => m.Size);
                case Tag.PR_MESSAGE_SIZE_EXTENDED: return (long)Messages.Sum(m => m.Size);
            }
            if (tag >= Tag.PR_IPM_APPOINTMENT_ENTRYID && tag <= Tag.PR_IPM_DRAFTS_ENTRYID && (Parent == null || this == Store.Inbox))
            {
                foreach (KeyValuePair<string, uint> special in Tag.SpecialFolders)
                {
                    Folder folder;
                    if (special.Value == tag && Store.Special.TryGetValue(special.Key, out folder))
                    {
                        return folder.EntryId;
                    }
                }
            }
            return base.Get(tag);
        }

        internal Folder FindChild(string name)
        {
            return Children.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        internal Folder AddFolder(string name, string containerClass)
        {
            Folder folder = new Folder { Parent = this };
            Store.Register(folder);
            folder.Props.Set(Tag.PR_DISPLAY_NAME, name);
            if (containerClass != null)
            {
                folder.Props.Set(Tag.PR_CONTAINER_CLASS, containerClass);
            }
            Children.Add(folder);
            return folder;
        }

        /// <summary>Removes this folder's subtree and messages from the store's index.</summary>
        internal void Unregister()
        {
            foreach (Folder child in Children)
            {
                child.Unregister();
            }
            foreach (Message message in Messages.Concat(Associated))
            {
                Store.Objects.Remove(message.Nid);
            }
            Store.Objects.Remove(Nid);
        }

        /// <summary>Copies this folder, its messages and subfolders under target (new entry ids).</summary>
        internal Folder CopyTo(Folder target, string name)
        {
            Folder copy = target.AddFolder(name ?? Name, null);
            copy.Props = Props.Clone();
            if (name != null)
            {
                copy.Props.Set(Tag.PR_DISPLAY_NAME, name);
            }
            foreach (Message message in Messages)
            {
                message.CopyTo(copy);
            }
            foreach (Message message in Associated)
            {
                message.CopyTo(copy);
            }
            foreach (Folder child in Children)
            {
                child.CopyTo(copy, null);
            }
            return copy;
        }

        internal bool Contains(Folder other)
        {
            for (Folder folder = other; folder != null; folder = folder.Parent)
            {
                if (folder == this)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>A recipient row of a message.</summary>
    internal sealed class Recipient : IPropSource
    {
        internal PropBag Props = new PropBag();
        internal int RowId;

        public object Get(uint tag)
        {
            return tag == Tag.PR_ROWID ? (object)RowId : Props.Get(tag);
        }

        internal Recipient Clone()
        {
            return new Recipient { Props = Props.Clone(), RowId = RowId };
        }
    }

    internal sealed class Message : MapiObject
    {
        internal Folder Folder;
        internal bool IsAssociated;
        internal List<Recipient> Recipients = new List<Recipient>();
        internal List<Attachment> Attachments = new List<Attachment>();
        internal int NextAttachment;
        /// <summary>The committed message a draft writes back to; null for a new, unsaved one.</summary>
        internal Message Source;
        /// <summary>The attachment an embedded message belongs to.</summary>
        internal Attachment Owner;
        internal bool Submitted;
        /// <summary>The .msg data a message opened with OpenIMsgOnIStg saves into.</summary>
        internal StreamObject MsgFile;

        internal override int ObjectType
        {
            get { return 5; }
        }

        internal int Size
        {
            get { return Math.Max(Props.Get(Tag.PR_MESSAGE_SIZE) as int? ?? 0, Props.Size + Recipients.Sum(r => r.Props.Size) + Attachments.Sum(a => a.Size)); }
        }

        public override object Get(uint tag)
        {
            switch (tag)
            {
                case Tag.PR_RECORD_KEY: return EntryId;
                case Tag.PR_PARENT_ENTRYID: return Folder == null ? null : Folder.EntryId;
                case Tag.PR_MESSAGE_SIZE: return Size;
                case Tag.PR_MESSAGE_SIZE_EXTENDED: return (long)Size;
                case Tag.PR_HASATTACH: return Attachments.Count > 0;
                case Tag.PR_MESSAGE_FLAGS: return ((int)(Props.Get(tag) ?? 0) & ~0x10) | (Attachments.Count > 0 ? 0x10 : 0);
                case Tag.PR_DISPLAY_TO: return DisplayList(1);
                case Tag.PR_DISPLAY_CC: return DisplayList(2);
                case Tag.PR_DISPLAY_BCC: return DisplayList(3);
            }
            return base.Get(tag);
        }

        string DisplayList(int type)
        {
            return string.Join("; ", Recipients.Where(r => (int)(r.Props.Get(Tag.PR_RECIPIENT_TYPE) ?? 1) == type)
                .Select(r => (string)r.Props.Get(Tag.PR_DISPLAY_NAME)).ToArray());
        }

        /// <summary>A draft of this message: its own copy of properties, recipients and attachments.</summary>
        internal Message Open()
        {
            Message draft = new Message { Folder = Folder, IsAssociated = IsAssociated, Store = Store, Nid = Nid, Source = this, Owner = Owner };
            draft.CopyContent(this);
            return draft;
        }

        void CopyContent(Message from)
        {
            Props = from.Props.Clone();
            Recipients = from.Recipients.Select(r => r.Clone()).ToList();
            Attachments = from.Attachments.Select(a => a.Clone(this)).ToList();
            NextAttachment = from.NextAttachment;
        }

        internal override int SaveChanges()
        {
            if (MsgFile != null)
            {
                byte[] data = Mapi.MsgFile.Save(this);
                MsgFile.Data.SetLength(0);
                MsgFile.Data.Write(data, 0, data.Length);
                return MapiCodes.S_OK;
            }
            if (Owner != null)
            {
                Owner.Embedded = this;
                return MapiCodes.S_OK;
            }
            if (Source == null)
            {
                Message saved = new Message { Folder = Folder, IsAssociated = IsAssociated };
                Store.Register(saved);
                Nid = saved.Nid;
                Source = saved;
                (IsAssociated ? Folder.Associated : Folder.Messages).Add(saved);
            }
            if (!Props.Tags.Contains(Tag.PR_SEARCH_KEY))
            {
                Props.Set(Tag.PR_SEARCH_KEY, Guid.NewGuid().ToByteArray());
            }
            Props.Set(Tag.PR_LAST_MODIFICATION_TIME, DateTime.UtcNow);
            Source.CopyContent(this);
            return MapiCodes.S_OK;
        }

        /// <summary>Copies the committed message into target with a new entry id.</summary>
        internal Message CopyTo(Folder target)
        {
            Message copy = new Message { Folder = target, IsAssociated = IsAssociated };
            target.Store.Register(copy);
            copy.CopyContent(this);
            copy.Props.Set(Tag.PR_SEARCH_KEY, Props.Get(Tag.PR_SEARCH_KEY) ?? Guid.NewGuid().ToByteArray());
            (IsAssociated ? target.Associated : target.Messages).Add(copy);
            return copy;
        }

        /// <summary>A detached copy, used for an embedded message.</summary>
        internal Message CloneDetached(Attachment owner)
        {
            Message copy = new Message { Store = Store, Owner = owner };
            copy.CopyContent(this);
            return copy;
        }
    }

    internal sealed class Attachment : MapiObject
    {
        internal Message Parent;
        internal int Number;
        internal Message Embedded;
        internal Attachment Source;

        internal override int ObjectType
        {
            get { return 7; }
        }

        internal override byte[] EntryId
        {
            get { return null; }
        }

        internal int Size
        {
            get { return Props.Size + (Embedded == null ? 0 : Embedded.Size); }
        }

        public override object Get(uint tag)
        {
            switch (tag)
            {
                case Tag.PR_ATTACH_NUM: return Number;
                case Tag.PR_ATTACH_SIZE: return Size;
            }
            return base.Get(tag);
        }

        internal Attachment Clone(Message parent)
        {
            Attachment copy = new Attachment { Parent = parent, Number = Number, Store = parent.Store, Props = Props.Clone() };
            if (Embedded != null)
            {
                copy.Embedded = Embedded.CloneDetached(copy);
            }
            return copy;
        }

        /// <summary>Attachments are transacted too: an opened one writes back into its message's draft.</summary>
        internal Attachment Open()
        {
            Attachment draft = Clone(Parent);
            draft.Source = this;
            return draft;
        }

        internal override int SaveChanges()
        {
            Attachment target = Source;
            if (target == null)
            {
                target = new Attachment { Parent = Parent, Number = Number, Store = Store };
                Parent.Attachments.Add(target);
                Source = target;
            }
            target.Props = Props.Clone();
            target.Embedded = Embedded == null ? null : Embedded.CloneDetached(target);
            return MapiCodes.S_OK;
        }
    }

    /// <summary>A session: the profile logged on to and the stores it can open.</summary>
    internal sealed class Session
    {
        internal readonly Host Host;
        internal readonly Profile Profile;
        internal bool LoggedOff;

        internal Session(Host host, Profile profile)
        {
            Host = host;
            Profile = profile;
        }
    }
}
