/*
 * MAPI stand-in (host): the address book (IAddrBook) with one global list of mail users and
 * distribution lists from the fixture. It opens entries by entry id, resolves a name, alias or
 * SMTP address to an entry, and builds one-off entry ids in MAPI's one-off format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mapi;

namespace Mapi
{
    internal sealed class AddressBook : MapiObject
    {
        internal Guid Uid = Guid.NewGuid();
        internal readonly List<AddressEntry> Entries = new List<AddressEntry>();
        readonly Dictionary<string, ushort> names = new Dictionary<string, ushort>();
        uint nextNid = 1;

        internal static readonly byte[] OneOffUid = { 0x81, 0x2B, 0x1F, 0xA4, 0xBE, 0xA3, 0x10, 0x19, 0x9D, 0x6E, 0x00, 0xDD, 0x01, 0x0F, 0x54, 0x02 };

        internal override int ObjectType
        {
            get { return 4; }
        }

        internal override byte[] EntryId
        {
            get { return MakeEntryId(0); }
        }

        internal override Dictionary<string, ushort> NameMap
        {
            get { return names; }
        }

        internal byte[] MakeEntryId(uint nid)
        {
            byte[] entryId = new byte[24];
            Array.Copy(Uid.ToByteArray(), 0, entryId, 4, 16);
            Array.Copy(BitConverter.GetBytes(nid), 0, entryId, 20, 4);
            return entryId;
        }

        internal AddressEntry Add(bool isList)
        {
            AddressEntry entry = new AddressEntry { Book = this, IsList = isList, Nid = nextNid++ };
            Entries.Add(entry);
            return entry;
        }

        internal MapiObject Find(uint nid)
        {
            return nid == 0 ? (MapiObject)this : Entries.FirstOrDefault(e => e.Nid == nid);
        }

        /// <summary>Entries whose display name, alias or e-mail address equals text (ignoring case).</summary>
        internal List<AddressEntry> Resolve(string text)
        {
            return Entries.Where(e => new[] { Tag.PR_DISPLAY_NAME, 0x3A00001Fu, Tag.PR_EMAIL_ADDRESS, Tag.PR_SMTP_ADDRESS }
                .Any(t => string.Equals(e.Get(t) as string, text, StringComparison.OrdinalIgnoreCase))).ToList();
        }

        internal static byte[] MakeOneOff(string displayName, string addressType, string address)
        {
            List<byte> bytes = new List<byte>(new byte[4]);
            bytes.AddRange(OneOffUid);
            bytes.AddRange(new byte[] { 0, 0, 0, 0x90 });  // version 0, MAPI_UNICODE | MAPI_SEND_NO_RICH_INFO
            foreach (string part in new[] { displayName, addressType, address })
            {
                bytes.AddRange(Encoding.Unicode.GetBytes((part ?? string.Empty) + "\0"));
            }
            return bytes.ToArray();
        }

        internal static bool IsOneOff(byte[] entryId)
        {
            return entryId != null && entryId.Length > 24 && entryId.Skip(4).Take(16).SequenceEqual(OneOffUid);
        }
    }

    /// <summary>A mail user (PR_OBJECT_TYPE 6) or a distribution list (8) with its members.</summary>
    internal sealed class AddressEntry : MapiObject
    {
        internal AddressBook Book;
        internal bool IsList;
        internal readonly List<AddressEntry> Members = new List<AddressEntry>();

        internal override int ObjectType
        {
            get { return IsList ? 8 : 6; }
        }

        internal override byte[] EntryId
        {
            get { return Book.MakeEntryId(Nid); }
        }

        internal override Dictionary<string, ushort> NameMap
        {
            get { return Book.NameMap; }
        }

        public override object Get(uint tag)
        {
            switch (tag)
            {
                case Tag.PR_DISPLAY_TYPE: return IsList ? 1 : 0;
                case Tag.PR_RECORD_KEY:
                case Tag.PR_SEARCH_KEY: return EntryId;
                case Tag.PR_ADDRTYPE: return Props.Get(tag) ?? (IsList ? "MAPIPDL" : "SMTP");
                case 0x803C001E:
                case 0x803C001F:
                    // The directory name Exchange's address book gives a mailbox: its EX address.
                    return Props.Get(tag) ?? ("EX".Equals(Props.Get(Tag.PR_ADDRTYPE)) ? Props.Get(Tag.PR_EMAIL_ADDRESS) : null);
            }
            return base.Get(tag);
        }
    }
}

public unsafe struct IAddrBook
{
    IntPtr cell;

    AddressBook Target
    {
        get { return Cell.Get<AddressBook>(cell); }
    }

    public uint AddRef() { return Cell.Of(cell).AddRef(); }
    public uint Release() { return Cell.Of(cell).Release(); }

    /// <summary>Opens a mail user or distribution list; an empty id opens the global list itself.</summary>
    public int OpenEntry(byte[] entryId, uint flags, uint* objectType, IUnknown** result)
    {
        AddressBook book = Target;
        MapiObject item = entryId == null || entryId.Length == 0 ? book
            : entryId.Length == 24 && MsgStore.UidOf(entryId) == book.Uid ? book.Find(BitConverter.ToUInt32(entryId, 20)) : null;
        if (item == null)
        {
            *result = null;
            return MapiCodes.MAPI_E_NOT_FOUND;
        }
        if (objectType != null)
        {
            *objectType = (uint)item.ObjectType;
        }
        return Cell.Out(item, result);
    }

    public int CreateOneOff(string displayName, string addressType, string address, uint flags, out byte[] entryId)
    {
        entryId = AddressBook.MakeOneOff(displayName, addressType, address);
        return MapiCodes.S_OK;
    }

    /// <summary>Resolves a display name, alias or address to one entry; several give MAPI_E_AMBIGUOUS_RECIP.</summary>
    public int ResolveName(string text, uint flags, out byte[] entryId)
    {
        List<AddressEntry> found = Target.Resolve(text);
        entryId = found.Count == 1 ? found[0].EntryId : null;
        return found.Count == 1 ? MapiCodes.S_OK : found.Count == 0 ? MapiCodes.MAPI_E_NOT_FOUND : MapiCodes.MAPI_E_AMBIGUOUS_RECIP;
    }
}

/// <summary>An address book container or distribution list, whose contents table lists its entries.</summary>
public unsafe struct IABContainer
{
    IntPtr cell;

    public uint Release() { return Cell.Of(cell).Release(); }

    public int GetContentsTable(uint flags, IMAPITable** table)
    {
        MapiObject target = Cell.Get<MapiObject>(cell);
        AddressEntry list = target as AddressEntry;
        AddressBook book = target as AddressBook;
        IEnumerable<IPropSource> rows = list != null ? list.Members.Cast<IPropSource>() : book != null ? book.Entries.Cast<IPropSource>() : null;
        if (rows == null)
        {
            *table = null;
            return MapiCodes.MAPI_E_NO_SUPPORT;
        }
        return Cell.Out(new Table(() => rows.ToList(), Tag.PR_ENTRYID, Tag.PR_DISPLAY_NAME), table);
    }
}
