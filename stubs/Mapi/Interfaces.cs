/*
 * MAPI stand-in (host): the MAPI interfaces the Outlook layer (TordeLor.Component.Outlook.Native) calls, as opaque structs.
 * A pointer to one of them (IMAPISession*, IMAPIFolder*, ...) points at an 8-byte unmanaged cell
 * holding a GCHandle of a Cell, whose Target is the stand-in object (Session, MsgStore, Folder,
 * Message, Table...). Casting between interface pointers keeps the cell, as COM's single
 * inheritance does. Only the methods TordeLor.Component.Outlook.Native calls exist; each does the work on the in-memory store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Mapi;

namespace Mapi
{
    /// <summary>One interface reference: a counted GCHandle behind an unmanaged cell.</summary>
    internal sealed unsafe class Cell
    {
        internal readonly object Target;
        GCHandle handle;
        IntPtr address;
        int references = 1;

        Cell(object target)
        {
            Target = target;
        }

        internal static void* New(object target)
        {
            Cell cell = new Cell(target);
            cell.handle = GCHandle.Alloc(cell);
            cell.address = Marshal.AllocHGlobal(IntPtr.Size);
            *(IntPtr*)cell.address = GCHandle.ToIntPtr(cell.handle);
            return (void*)cell.address;
        }

        internal static Cell Of(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                throw new InvalidOperationException("Released MAPI interface used");
            }
            return (Cell)GCHandle.FromIntPtr(handle).Target;
        }

        internal static Cell At(void* pointer)
        {
            return Of(*(IntPtr*)pointer);
        }

        internal uint AddRef()
        {
            return (uint)System.Threading.Interlocked.Increment(ref references);
        }

        internal uint Release()
        {
            int left = System.Threading.Interlocked.Decrement(ref references);
            if (left == 0)
            {
                *(IntPtr*)address = IntPtr.Zero;
                Marshal.FreeHGlobal(address);
                handle.Free();
            }
            return (uint)Math.Max(left, 0);
        }

        internal static T Get<T>(IntPtr handle) where T : class
        {
            return Of(handle).Target as T;
        }

        /// <summary>Hands out a new interface pointer on target through out.</summary>
        internal static int Out<T>(object target, T** result) where T : unmanaged
        {
            *result = (T*)New(target);
            return MapiCodes.S_OK;
        }
    }

    /// <summary>An IStream over a memory stream; Commit writes it back to the property it came from.</summary>
    internal sealed class StreamObject
    {
        internal readonly MemoryStream Data;
        internal readonly Action<byte[]> OnCommit;

        internal StreamObject(MemoryStream data, Action<byte[]> onCommit)
        {
            Data = data;
            OnCommit = onCommit;
        }
    }

    /// <summary>The account manager's view of a profile's accounts.</summary>
    internal sealed class AccountEnum
    {
        internal readonly List<Account> Accounts;
        internal int Position;

        internal AccountEnum(List<Account> accounts)
        {
            Accounts = accounts;
        }
    }
}

public unsafe struct IUnknown
{
    IntPtr cell;

    public uint AddRef() { return Cell.Of(cell).AddRef(); }
    public uint Release() { return Cell.Of(cell).Release(); }
}

public unsafe struct IMAPIProp
{
    IntPtr cell;

    MapiObject Target
    {
        get { return Cell.Get<MapiObject>(cell); }
    }

    public uint AddRef() { return Cell.Of(cell).AddRef(); }
    public uint Release() { return Cell.Of(cell).Release(); }

    /// <summary>Reads the given tags; missing ones come back as PT_ERROR with MAPI_W_ERRORS_RETURNED.</summary>
    public int GetProps(uint[] tags, uint flags, uint* count, _SPropValue** values)
    {
        MapiObject target = Target;
        int missing;
        *values = Mapi32.BuildProps(tags, target.Get, out missing);
        *count = (uint)tags.Length;
        return missing > 0 ? MapiCodes.MAPI_W_ERRORS_RETURNED : MapiCodes.S_OK;
    }

    /// <summary>The tags of the properties the object holds.</summary>
    public int GetPropList(uint flags, out uint[] tags)
    {
        tags = Target.Props.Tags.ToArray();
        return MapiCodes.S_OK;
    }

    public int SetProps(uint count, _SPropValue* values)
    {
        MapiObject target = Target;
        for (int i = 0; i < count; i++)
        {
            int hr = target.Set(values[i].ulPropTag, Mapi32.ReadValue(values + i));
            if (hr < 0)
            {
                return hr;
            }
        }
        return MapiCodes.S_OK;
    }

    public int DeleteProps(uint[] tags)
    {
        MapiObject target = Target;
        foreach (uint tag in tags)
        {
            target.Props.Remove(tag);
        }
        return MapiCodes.S_OK;
    }

    public int SaveChanges(uint flags)
    {
        return Target.SaveChanges();
    }

    /// <summary>
    /// Copies the properties (but the excluded ones) to destination; between messages the
    /// recipients and attachments are copied as well, as MAPI's CopyTo does.
    /// </summary>
    public int CopyTo(uint[] excluded, IMAPIProp* destination, uint flags)
    {
        MapiObject source = Target;
        MapiObject target = destination->Target;
        foreach (uint tag in source.Props.Tags)
        {
            if (excluded == null || !excluded.Any(e => (e >> 16) == (tag >> 16)))
            {
                target.Props.Set(tag, source.Props.Get(tag));
            }
        }
        Message from = source as Message, to = target as Message;
        if (from != null && to != null)
        {
            to.Recipients = from.Recipients.Select(r => r.Clone()).ToList();
            to.Attachments = from.Attachments.Select(a => a.Clone(to)).ToList();
            to.NextAttachment = from.NextAttachment;
        }
        return MapiCodes.S_OK;
    }

    /// <summary>
    /// Maps a named property (property set and string or numeric name) to a tag id in the store's
    /// name map; with MAPI_CREATE a new id is given out, otherwise an unknown name is not found.
    /// </summary>
    public int GetIDsFromNames(Guid propertySet, string name, int id, uint flags, ushort* propertyId)
    {
        Dictionary<string, ushort> names = Target.NameMap;
        string key = propertySet.ToString("N") + ":" + (name ?? "#" + id);
        ushort found;
        if (!names.TryGetValue(key, out found))
        {
            if ((flags & MapiCodes.MAPI_CREATE) == 0)
            {
                *propertyId = 0;
                return MapiCodes.MAPI_E_NOT_FOUND;
            }
            found = (ushort)(0x8000 + names.Count);
            names[key] = found;
        }
        *propertyId = found;
        return MapiCodes.S_OK;
    }

    /// <summary>The name behind a named property id, "set:name" or "set:#id".</summary>
    public int GetNamesFromIDs(ushort propertyId, out Guid propertySet, out string name, out int id)
    {
        propertySet = Guid.Empty;
        name = null;
        id = 0;
        foreach (KeyValuePair<string, ushort> entry in Target.NameMap)
        {
            if (entry.Value == propertyId)
            {
                string[] parts = entry.Key.Split(new[] { ':' }, 2);
                propertySet = new Guid(parts[0]);
                if (parts[1].StartsWith("#"))
                {
                    id = int.Parse(parts[1].Substring(1));
                }
                else
                {
                    name = parts[1];
                }
                return MapiCodes.S_OK;
            }
        }
        return MapiCodes.MAPI_E_NOT_FOUND;
    }

    /// <summary>
    /// Opens a property as an IStream (binary or string data, written back on Commit), or an
    /// attachment's PR_ATTACH_DATA_OBJ as its embedded IMessage (created with MAPI_CREATE).
    /// </summary>
    public int OpenProperty(uint tag, uint flags, IUnknown** result)
    {
        MapiObject target = Target;
        *result = null;
        if (tag == Tag.PR_ATTACH_DATA_OBJ)
        {
            Mapi.Attachment attachment = target as Mapi.Attachment;
            if (attachment == null)
            {
                return MapiCodes.MAPI_E_NO_SUPPORT;
            }
            if (attachment.Embedded == null)
            {
                if ((flags & MapiCodes.MAPI_CREATE) == 0)
                {
                    return MapiCodes.MAPI_E_NOT_FOUND;
                }
                attachment.Embedded = new Message { Store = attachment.Store, Owner = attachment };
            }
            return Cell.Out(attachment.Embedded, result);
        }
        object value = target.Get(tag);
        if (value == null && (flags & MapiCodes.MAPI_CREATE) == 0)
        {
            return MapiCodes.MAPI_E_NOT_FOUND;
        }
        byte[] bytes = value as byte[] ?? (value is string ? System.Text.Encoding.Unicode.GetBytes((string)value) : new byte[0]);
        MemoryStream data = new MemoryStream();
        data.Write(bytes, 0, bytes.Length);
        data.Position = 0;
        bool unicode = (tag & 0xFFFF) == 0x1F || (tag & 0xFFFF) == 0x1E;
        return Cell.Out(new StreamObject(data, written => target.Set(tag, unicode ? (object)System.Text.Encoding.Unicode.GetString(written) : written)), result);
    }
}

public unsafe struct IStream
{
    IntPtr cell;

    StreamObject Target
    {
        get { return Cell.Get<StreamObject>(cell); }
    }

    public uint Release() { return Cell.Of(cell).Release(); }

    public int Read(byte[] buffer, int count, out int read)
    {
        read = Target.Data.Read(buffer, 0, count);
        return MapiCodes.S_OK;
    }

    public int Write(byte[] buffer, int count)
    {
        Target.Data.Write(buffer, 0, count);
        return MapiCodes.S_OK;
    }

    public int Seek(long offset, int origin, out long position)
    {
        position = Target.Data.Seek(offset, (SeekOrigin)origin);
        return MapiCodes.S_OK;
    }

    public int SetSize(long size)
    {
        Target.Data.SetLength(size);
        return MapiCodes.S_OK;
    }

    public int Stat(out long size)
    {
        size = Target.Data.Length;
        return MapiCodes.S_OK;
    }

    public int Commit(uint flags)
    {
        StreamObject target = Target;
        if (target.OnCommit != null)
        {
            target.OnCommit(target.Data.ToArray());
        }
        return MapiCodes.S_OK;
    }
}

public unsafe struct IMAPITable
{
    IntPtr cell;

    Table Target
    {
        get { return Cell.Get<Table>(cell); }
    }

    public uint Release() { return Cell.Of(cell).Release(); }

    public int SetColumns(uint[] tags, uint flags)
    {
        Target.SetColumns(tags);
        return MapiCodes.S_OK;
    }

    public int Restrict(_SRestriction* restriction, uint flags)
    {
        Target.Restrict(restriction);
        return MapiCodes.S_OK;
    }

    public int GetRowCount(uint flags, uint* count)
    {
        *count = (uint)Target.Count;
        return MapiCodes.S_OK;
    }

    /// <summary>BOOKMARK_BEGINNING 0, BOOKMARK_CURRENT 1, BOOKMARK_END 2.</summary>
    public int SeekRow(int bookmark, int rowCount, int* sought)
    {
        Target.Seek(bookmark, rowCount);
        if (sought != null)
        {
            *sought = rowCount;
        }
        return MapiCodes.S_OK;
    }

    public int QueryRows(int rowCount, uint flags, _SRowSet** rows)
    {
        *rows = Target.Query(rowCount);
        return MapiCodes.S_OK;
    }
}

public unsafe struct IMAPIContainer
{
    IntPtr cell;

    public uint Release() { return Cell.Of(cell).Release(); }
}

public unsafe struct IMAPIFolder
{
    IntPtr cell;

    Folder Target
    {
        get { return Cell.Get<Folder>(cell); }
    }

    public uint AddRef() { return Cell.Of(cell).AddRef(); }
    public uint Release() { return Cell.Of(cell).Release(); }

    public int GetHierarchyTable(uint flags, IMAPITable** table)
    {
        Folder folder = Target;
        return Cell.Out(new Table(() => folder.Children.ToList(), Tag.PR_ENTRYID, Tag.PR_DISPLAY_NAME), table);
    }

    /// <summary>The folder's messages, or with MAPI_ASSOCIATED its associated (hidden) messages.</summary>
    public int GetContentsTable(uint flags, IMAPITable** table)
    {
        Folder folder = Target;
        bool associated = (flags & MapiCodes.MAPI_ASSOCIATED) != 0;
        return Cell.Out(new Table(() => (associated ? folder.Associated : folder.Messages).ToList(), Tag.PR_ENTRYID), table);
    }

    /// <summary>Creates a subfolder; an existing name gives MAPI_E_COLLISION unless OPEN_IF_EXISTS.</summary>
    public int CreateFolder(uint folderType, string name, string comment, uint flags, IMAPIFolder** folder)
    {
        Folder parent = Target;
        *folder = null;
        if (string.IsNullOrEmpty(name))
        {
            return MapiCodes.MAPI_E_INVALID_PARAMETER;
        }
        Folder existing = parent.FindChild(name);
        if (existing != null)
        {
            if ((flags & MapiCodes.OPEN_IF_EXISTS) == 0)
            {
                return MapiCodes.MAPI_E_COLLISION;
            }
            return Cell.Out(existing, folder);
        }
        Folder created = parent.AddFolder(name, null);
        created.FolderType = (int)folderType;
        if (comment != null)
        {
            created.Props.Set(Tag.PR_COMMENT, comment);
        }
        return Cell.Out(created, folder);
    }

    /// <summary>Deletes a subfolder; one with contents needs DEL_FOLDERS and DEL_MESSAGES.</summary>
    public int DeleteFolder(byte[] entryId, uint flags)
    {
        Folder parent = Target;
        Folder child = parent.Children.FirstOrDefault(f => f.EntryId.SequenceEqual(entryId));
        if (child == null)
        {
            return MapiCodes.MAPI_E_NOT_FOUND;
        }
        if ((child.Children.Count > 0 && (flags & MapiCodes.DEL_FOLDERS) == 0) || (child.Messages.Count > 0 && (flags & MapiCodes.DEL_MESSAGES) == 0))
        {
            return unchecked((int)0x80040609); // MAPI_E_HAS_FOLDERS / MAPI_E_HAS_MESSAGES
        }
        child.Unregister();
        parent.Children.Remove(child);
        return MapiCodes.S_OK;
    }

    /// <summary>Copies (or with FOLDER_MOVE moves) a subfolder under destination, optionally renamed.</summary>
    public int CopyFolder(byte[] entryId, IMAPIFolder* destination, string newName, uint flags)
    {
        Folder parent = Target;
        Folder child = parent.Children.FirstOrDefault(f => f.EntryId.SequenceEqual(entryId));
        Folder target = destination->Target;
        if (child == null)
        {
            return MapiCodes.MAPI_E_NOT_FOUND;
        }
        if (child.Contains(target))
        {
            return MapiCodes.MAPI_E_NO_SUPPORT;
        }
        if (target.FindChild(newName ?? child.Name) != null)
        {
            return MapiCodes.MAPI_E_COLLISION;
        }
        if ((flags & MapiCodes.FOLDER_MOVE) != 0 && target.Store == child.Store)
        {
            parent.Children.Remove(child);
            child.Parent = target;
            target.Children.Add(child);
            if (newName != null)
            {
                child.Props.Set(Tag.PR_DISPLAY_NAME, newName);
            }
            return MapiCodes.S_OK;
        }
        child.CopyTo(target, newName);
        if ((flags & MapiCodes.FOLDER_MOVE) != 0)
        {
            child.Unregister();
            parent.Children.Remove(child);
        }
        return MapiCodes.S_OK;
    }

    /// <summary>Copies (or with MESSAGE_MOVE moves) messages of this folder to destination.</summary>
    public int CopyMessages(byte[][] entryIds, IMAPIFolder* destination, uint flags)
    {
        Folder source = Target;
        Folder target = destination->Target;
        foreach (byte[] entryId in entryIds)
        {
            Message message = source.Messages.Concat(source.Associated).FirstOrDefault(m => m.EntryId.SequenceEqual(entryId));
            if (message == null)
            {
                return MapiCodes.MAPI_E_NOT_FOUND;
            }
            message.CopyTo(target);
            if ((flags & MapiCodes.MESSAGE_MOVE) != 0)
            {
                (message.IsAssociated ? source.Associated : source.Messages).Remove(message);
                source.Store.Objects.Remove(message.Nid);
            }
        }
        return MapiCodes.S_OK;
    }

    public int DeleteMessages(byte[][] entryIds, uint flags)
    {
        Folder source = Target;
        foreach (byte[] entryId in entryIds)
        {
            Message message = source.Messages.Concat(source.Associated).FirstOrDefault(m => m.EntryId.SequenceEqual(entryId));
            if (message == null)
            {
                return MapiCodes.MAPI_E_NOT_FOUND;
            }
            (message.IsAssociated ? source.Associated : source.Messages).Remove(message);
            source.Store.Objects.Remove(message.Nid);
        }
        return MapiCodes.S_OK;
    }

    /// <summary>Creates a new message (with MAPI_ASSOCIATED a hidden one); it joins the folder on SaveChanges.</summary>
    public int CreateMessage(uint flags, IMessage** message)
    {
        Folder folder = Target;
        Message created = new Message { Folder = folder, Store = folder.Store, IsAssociated = (flags & MapiCodes.MAPI_ASSOCIATED) != 0 };
        created.Props.Set(Tag.PR_MESSAGE_FLAGS, 0x8 | 0x1);
        created.Props.Set(Tag.PR_CREATION_TIME, DateTime.UtcNow);
        return Cell.Out(created, message);
    }

    /// <summary>Opens an object of this folder's store by entry id.</summary>
    public int OpenEntry(byte[] entryId, uint flags, uint* objectType, IUnknown** result)
    {
        return MsgStoreOpen.Open(Target.Store, entryId, objectType, result);
    }
}

namespace Mapi
{
    internal static unsafe class MsgStoreOpen
    {
        /// <summary>Opens a folder or message (a draft) of store; attachments are opened from messages.</summary>
        internal static int Open(MsgStore store, byte[] entryId, uint* objectType, IUnknown** result)
        {
            *result = null;
            if (entryId == null || entryId.Length == 0)
            {
                if (objectType != null)
                {
                    *objectType = 3;
                }
                return Cell.Out(store.Root, result);
            }
            if (entryId.Length != 24 || MsgStore.UidOf(entryId) != store.Uid)
            {
                MapiObject other = Host.Current == null ? null : Host.Current.Find(entryId);
                if (other == null)
                {
                    return MapiCodes.MAPI_E_NOT_FOUND;
                }
                store = other.Store;
            }
            MapiObject item = store.Find(BitConverter.ToUInt32(entryId, 20));
            if (item == null)
            {
                return MapiCodes.MAPI_E_NOT_FOUND;
            }
            if (objectType != null)
            {
                *objectType = (uint)item.ObjectType;
            }
            Message message = item as Message;
            return Cell.Out(message != null ? message.Open() : item, result);
        }
    }
}

public unsafe struct IMessage
{
    IntPtr cell;

    Message Target
    {
        get { return Cell.Get<Message>(cell); }
    }

    public uint AddRef() { return Cell.Of(cell).AddRef(); }
    public uint Release() { return Cell.Of(cell).Release(); }

    public int GetRecipientTable(uint flags, IMAPITable** table)
    {
        Message message = Target;
        return Cell.Out(new Table(() => message.Recipients.ToList(), Tag.PR_ROWID, Tag.PR_DISPLAY_NAME, Tag.PR_EMAIL_ADDRESS, Tag.PR_ADDRTYPE, Tag.PR_RECIPIENT_TYPE), table);
    }

    /// <summary>
    /// MODRECIP_ADD 2 appends the rows, MODRECIP_MODIFY 4 replaces rows by PR_ROWID,
    /// MODRECIP_REMOVE 8 removes them; no flag replaces the whole list.
    /// </summary>
    public int ModifyRecipients(uint flags, _SRowSet* rows)
    {
        Message message = Target;
        if (flags == 0)
        {
            message.Recipients.Clear();
        }
        for (int i = 0; i < (rows == null ? 0 : rows->cRows); i++)
        {
            _SRow* row = rows->Row(i);
            PropBag props = new PropBag();
            int rowId = -1;
            for (int p = 0; p < row->cValues; p++)
            {
                _SPropValue* value = row->lpProps + p;
                if (value->ulPropTag == Tag.PR_ROWID)
                {
                    rowId = value->Value.l;
                }
                else if ((value->ulPropTag & 0xFFFF) != MapiCodes.PT_ERROR)
                {
                    props.Set(value->ulPropTag, Mapi32.ReadValue(value));
                }
            }
            Recipient existing = message.Recipients.FirstOrDefault(r => r.RowId == rowId);
            if ((flags & 8) != 0)
            {
                message.Recipients.Remove(existing);
            }
            else if ((flags & 4) != 0 && existing != null)
            {
                existing.Props = props;
            }
            else
            {
                message.Recipients.Add(new Recipient { Props = props, RowId = message.Recipients.Count == 0 ? 0 : message.Recipients.Max(r => r.RowId) + 1 });
            }
        }
        return MapiCodes.S_OK;
    }

    public int GetAttachmentTable(uint flags, IMAPITable** table)
    {
        Message message = Target;
        return Cell.Out(new Table(() => message.Attachments.ToList(), Tag.PR_ATTACH_NUM), table);
    }

    public int OpenAttach(uint number, uint flags, IAttach** attach)
    {
        Mapi.Attachment attachment = Target.Attachments.FirstOrDefault(a => a.Number == number);
        if (attachment == null)
        {
            *attach = null;
            return MapiCodes.MAPI_E_NOT_FOUND;
        }
        return Cell.Out(attachment.Open(), attach);
    }

    /// <summary>Creates an attachment; it joins the message when the attachment is saved.</summary>
    public int CreateAttach(uint flags, uint* number, IAttach** attach)
    {
        Message message = Target;
        Mapi.Attachment attachment = new Mapi.Attachment { Parent = message, Store = message.Store, Number = message.NextAttachment++ };
        *number = (uint)attachment.Number;
        return Cell.Out(attachment, attach);
    }

    public int DeleteAttach(uint number, uint flags)
    {
        Message message = Target;
        return message.Attachments.RemoveAll(a => a.Number == number) > 0 ? MapiCodes.S_OK : MapiCodes.MAPI_E_NOT_FOUND;
    }

    /// <summary>
    /// Sends the message: the stand-in has no transport, so it is marked sent and a copy lands
    /// in the store's Sent Items; the draft leaves its folder (the Outbox or Drafts).
    /// </summary>
    public int SubmitMessage(uint flags)
    {
        Message message = Target;
        if (message.Recipients.Count == 0)
        {
            return unchecked((int)0x80040607); // MAPI_E_NO_RECIPIENTS
        }
        message.Props.Set(Tag.PR_MESSAGE_FLAGS, ((int)(message.Props.Get(Tag.PR_MESSAGE_FLAGS) ?? 0) & ~0x8) | 0x1);
        message.Props.Set(Tag.PR_CLIENT_SUBMIT_TIME, DateTime.UtcNow);
        message.Props.Set(Tag.PR_MESSAGE_DELIVERY_TIME, DateTime.UtcNow);
        message.SaveChanges();
        Message saved = message.Source;
        Folder sent;
        if (message.Store.Special.TryGetValue("SentItems", out sent) && sent != saved.Folder)
        {
            saved.CopyTo(sent).Submitted = true;
            saved.Folder.Messages.Remove(saved);
            message.Store.Objects.Remove(saved.Nid);
        }
        else
        {
            saved.Submitted = true;
        }
        return MapiCodes.S_OK;
    }

    public int SetReadFlag(uint flags)
    {
        Message message = Target;
        int current = (int)(message.Props.Get(Tag.PR_MESSAGE_FLAGS) ?? 0);
        message.Props.Set(Tag.PR_MESSAGE_FLAGS, (flags & 0x4) != 0 ? current & ~1 : current | 1);
        return MapiCodes.S_OK;
    }
}

public unsafe struct IAttach
{
    IntPtr cell;

    public uint AddRef() { return Cell.Of(cell).AddRef(); }
    public uint Release() { return Cell.Of(cell).Release(); }
}

public unsafe struct IMsgStore
{
    IntPtr cell;

    MsgStore Target
    {
        get { return Cell.Get<MsgStore>(cell); }
    }

    public uint AddRef() { return Cell.Of(cell).AddRef(); }
    public uint Release() { return Cell.Of(cell).Release(); }

    /// <summary>Opens a folder or message by entry id; an empty id opens the root folder.</summary>
    public int OpenEntry(byte[] entryId, uint flags, uint* objectType, IUnknown** result)
    {
        return MsgStoreOpen.Open(Target, entryId, objectType, result);
    }

    /// <summary>The folder that receives messages of a class: the Inbox.</summary>
    public int GetReceiveFolder(string messageClass, uint flags, out byte[] entryId)
    {
        Folder inbox = Target.Inbox;
        entryId = inbox == null ? null : inbox.EntryId;
        return inbox == null ? MapiCodes.MAPI_E_NOT_FOUND : MapiCodes.S_OK;
    }

    /// <summary>Takes a submitted message back: it is marked unsent again.</summary>
    public int AbortSubmit(byte[] entryId, uint flags)
    {
        Message message = Target.Find(BitConverter.ToUInt32(entryId, 20)) as Message;
        if (message == null || !message.Submitted)
        {
            return MapiCodes.MAPI_E_NOT_FOUND;
        }
        message.Submitted = false;
        message.Props.Set(Tag.PR_MESSAGE_FLAGS, (int)(message.Props.Get(Tag.PR_MESSAGE_FLAGS) ?? 0) | 0x8);
        return MapiCodes.S_OK;
    }
}

public unsafe struct IMAPISession
{
    IntPtr cell;

    Session Target
    {
        get { return Cell.Get<Session>(cell); }
    }

    public uint AddRef() { return Cell.Of(cell).AddRef(); }
    public uint Release() { return Cell.Of(cell).Release(); }

    /// <summary>The stores of the profile: PR_ENTRYID, PR_DISPLAY_NAME, PR_DEFAULT_STORE, ...</summary>
    public int GetMsgStoresTable(uint flags, IMAPITable** table)
    {
        Session session = Target;
        if (session.LoggedOff)
        {
            return MapiCodes.MAPI_E_CALL_FAILED;
        }
        return Cell.Out(new Table(() => session.Profile.Services.SelectMany(s => s.Providers).Where(p => p.Store != null)
            .Select(p => (IPropSource)new StoreRow(p)).ToList(), Tag.PR_ENTRYID, Tag.PR_DISPLAY_NAME, Tag.PR_DEFAULT_STORE), table);
    }

    public int OpenMsgStore(ulong uiParam, byte[] entryId, uint flags, IMsgStore** store)
    {
        Session session = Target;
        MsgStore found = session.Profile.Stores.FirstOrDefault(s => entryId != null && s.EntryId.SequenceEqual(entryId));
        if (found == null)
        {
            *store = null;
            return MapiCodes.MAPI_E_NOT_FOUND;
        }
        return Cell.Out(found, store);
    }

    public int OpenEntry(byte[] entryId, uint flags, uint* objectType, IUnknown** result)
    {
        MapiObject item = Target.Host.Find(entryId);
        if (item == null)
        {
            *result = null;
            return MapiCodes.MAPI_E_NOT_FOUND;
        }
        if (item.Store != null)
        {
            return MsgStoreOpen.Open(item.Store, entryId, objectType, result);
        }
        if (objectType != null)
        {
            *objectType = (uint)item.ObjectType;
        }
        return Cell.Out(item, result);
    }

    public int OpenAddressBook(ulong uiParam, uint flags, IAddrBook** addressBook)
    {
        return Cell.Out(Target.Host.AddressBook, addressBook);
    }

    /// <summary>The message service administration of the session's profile.</summary>
    public int AdminServices(uint flags, IMsgServiceAdmin** admin)
    {
        return Cell.Out(Target.Profile, admin);
    }

    public int Logoff(ulong uiParam, uint flags, uint reserved)
    {
        Target.LoggedOff = true;
        return MapiCodes.S_OK;
    }

    /// <summary>The Outlook account manager of the session's profile (IOlkAccountManager).</summary>
    public int GetAccountManager(IOlkAccountManager** manager)
    {
        return Cell.Out(Target.Profile, manager);
    }
}

namespace Mapi
{
    /// <summary>A row of the message stores table, read from a store provider and its store.</summary>
    internal sealed class StoreRow : IPropSource
    {
        readonly Provider provider;

        internal StoreRow(Provider provider)
        {
            this.provider = provider;
        }

        public object Get(uint tag)
        {
            switch (tag)
            {
                case Tag.PR_PROVIDER_UID:
                case Tag.PR_SERVICE_UID:
                case Tag.PR_RESOURCE_FLAGS:
                    return provider.Get(tag);
                case Tag.PR_DISPLAY_NAME:
                    return provider.Store.Name;
            }
            return provider.Store.Get(tag);
        }
    }
}

public unsafe struct IProfAdmin
{
    IntPtr cell;

    Host Target
    {
        get { return Cell.Get<Host>(cell); }
    }

    public uint Release() { return Cell.Of(cell).Release(); }

    /// <summary>One row per profile: PR_DISPLAY_NAME, PR_DEFAULT_PROFILE.</summary>
    public int GetProfileTable(uint flags, IMAPITable** table)
    {
        Host host = Target;
        return Cell.Out(new Table(() => host.Profiles.Cast<IPropSource>().ToList(), Tag.PR_DISPLAY_NAME, Tag.PR_DEFAULT_PROFILE), table);
    }

    public int AdminServices(string profileName, string password, ulong uiParam, uint flags, IMsgServiceAdmin** admin)
    {
        Profile profile = Target.FindProfile(profileName);
        if (profile == null)
        {
            *admin = null;
            return MapiCodes.MAPI_E_NOT_FOUND;
        }
        return Cell.Out(profile, admin);
    }
}

public unsafe struct IMsgServiceAdmin
{
    IntPtr cell;

    Profile Target
    {
        get { return Cell.Get<Profile>(cell); }
    }

    public uint Release() { return Cell.Of(cell).Release(); }

    /// <summary>One row per service: PR_SERVICE_NAME, PR_DISPLAY_NAME, PR_SERVICE_UID, PR_RESOURCE_FLAGS.</summary>
    public int GetMsgServiceTable(uint flags, IMAPITable** table)
    {
        Profile profile = Target;
        return Cell.Out(new Table(() => profile.Services.Cast<IPropSource>().ToList(), Tag.PR_SERVICE_NAME, Tag.PR_DISPLAY_NAME, Tag.PR_SERVICE_UID), table);
    }

    /// <summary>One row per provider of every service, with the provider's profile-section properties.</summary>
    public int GetProviderTable(uint flags, IMAPITable** table)
    {
        Profile profile = Target;
        return Cell.Out(new Table(() => profile.Services.SelectMany(s => s.Providers).Cast<IPropSource>().ToList(), Tag.PR_PROVIDER_DISPLAY, Tag.PR_SERVICE_UID), table);
    }

    /// <summary>
    /// Adds a message service and gives back its uid. A PST service ("MSPST MS", "MSUPST MS")
    /// gets a store provider whose store is made by ConfigureMsgService.
    /// </summary>
    public int CreateMsgService(string serviceName, string displayName, uint flags, out byte[] serviceUid)
    {
        Profile profile = Target;
        Service service = new Service { Profile = profile, Name = serviceName, DisplayName = displayName };
        service.Providers.Add(new Provider { Service = service, DisplayName = displayName });
        profile.Services.Add(service);
        serviceUid = service.Uid.ToByteArray();
        return MapiCodes.S_OK;
    }

    /// <summary>
    /// Configures a PST service: PR_PST_PATH names the file. A store already known by that path
    /// (one the fixture lists outside any profile) is opened; otherwise a new empty one is made.
    /// </summary>
    public int ConfigureMsgService(byte[] serviceUid, ulong uiParam, uint flags, uint count, _SPropValue* props)
    {
        Service service = FindService(serviceUid);
        if (service == null)
        {
            return MapiCodes.MAPI_E_NOT_FOUND;
        }
        Provider provider = service.Providers[0];
        for (int i = 0; i < count; i++)
        {
            provider.Props.Set(props[i].ulPropTag, Mapi32.ReadValue(props + i));
        }
        string path = (string)provider.Props.Get(Tag.PR_PST_PATH);
        if (provider.Store == null && path != null)
        {
            Host host = Host.Current;
            MsgStore store = host.Stores.FirstOrDefault(s => string.Equals(s.FilePath, path, StringComparison.OrdinalIgnoreCase));
            if (store == null)
            {
                store = Fixture.NewStore(service.DisplayName ?? Path.GetFileNameWithoutExtension(path), path);
                host.Stores.Add(store);
            }
            provider.Store = store;
        }
        return MapiCodes.S_OK;
    }

    public int DeleteMsgService(byte[] serviceUid)
    {
        Service service = FindService(serviceUid);
        if (service == null)
        {
            return MapiCodes.MAPI_E_NOT_FOUND;
        }
        Target.Services.Remove(service);
        return MapiCodes.S_OK;
    }

    Service FindService(byte[] serviceUid)
    {
        return Target.Services.FirstOrDefault(s => serviceUid != null && s.Uid.ToByteArray().SequenceEqual(serviceUid));
    }
}

/// <summary>Outlook's account manager: enumerates the accounts of a profile in their send order.</summary>
public unsafe struct IOlkAccountManager
{
    IntPtr cell;

    Profile Target
    {
        get { return Cell.Get<Profile>(cell); }
    }

    public uint Release() { return Cell.Of(cell).Release(); }

    /// <summary>The accounts by account id (the order they were made in), not in send order.</summary>
    public int EnumerateAccounts(IOlkEnum** accounts)
    {
        return Cell.Out(new AccountEnum(Target.Accounts.OrderBy(a => Convert.ToUInt32(a.Get(0x00010003) ?? 0)).ToList()), accounts);
    }

    /// <summary>The account ids (PROP_ACCT_ID) in send order, the default account first.</summary>
    public int GetOrder(out uint[] accountIds)
    {
        accountIds = Target.Accounts.Select(a => Convert.ToUInt32(a.Get(0x00010003) ?? 0)).ToArray();
        return MapiCodes.S_OK;
    }
}

public unsafe struct IOlkEnum
{
    IntPtr cell;

    AccountEnum Target
    {
        get { return Cell.Get<AccountEnum>(cell); }
    }

    public uint Release() { return Cell.Of(cell).Release(); }

    public int GetCount(uint* count)
    {
        *count = (uint)Target.Accounts.Count;
        return MapiCodes.S_OK;
    }

    public int GetNext(IOlkAccount** account)
    {
        AccountEnum accounts = Target;
        if (accounts.Position >= accounts.Accounts.Count)
        {
            *account = null;
            return 1; // S_FALSE
        }
        return Cell.Out(accounts.Accounts[accounts.Position++], account);
    }
}

public unsafe struct IOlkAccount
{
    IntPtr cell;

    public uint Release() { return Cell.Of(cell).Release(); }

    /// <summary>Reads one PROP_ACCT_* value.</summary>
    public int GetProp(uint tag, out object value)
    {
        value = Cell.Get<Account>(cell).Get(tag);
        return value == null ? MapiCodes.MAPI_E_NOT_FOUND : MapiCodes.S_OK;
    }
}

/// <summary>The native add-in's callback into Outlook; the stand-in host keeps only a reference.</summary>
public unsafe struct IOutlookNativeCallback
{
    IntPtr cell;

    public uint AddRef() { return Cell.Of(cell).AddRef(); }
    public uint Release() { return Cell.Of(cell).Release(); }
}
