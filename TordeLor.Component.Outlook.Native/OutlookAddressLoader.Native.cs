/*
 * The MAPI half of OutlookAddressLoader: the global address list read from the address book,
 * lookups in it by SMTP address, directory name or alias (or name), addresses made from entry ids
 * (address-book entries, one-off addresses, contact groups), the members of distribution lists,
 * contact groups and contacts folders, and the e-mail slots of contacts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
    public partial class OutlookAddressLoader
    {
        const uint MAPI_BEST_ACCESS = 0x00000010;
        const uint PR_ENTRYID = 0x0FFF0102;
        const uint PR_MESSAGE_CLASS = 0x001A001F;
        const uint PR_PARENT_ENTRYID = 0x0E090102;
        const uint PR_DISPLAY_NAME = 0x3001001F;
        const uint PR_SUBJECT = 0x0037001F;
        const int MAPI_DISTLIST = 8;
        /// <summary>PidLidAddressBookProviderArrayType: one bit per shown e-mail slot.</summary>
        const int AddressBookProviderArrayType = 0x8029;
        static readonly byte[] OneOffUid = { 0x81, 0x2B, 0x1F, 0xA4, 0xBE, 0xA3, 0x10, 0x19, 0x9D, 0x6E, 0x00, 0xDD, 0x01, 0x0F, 0x54, 0x02 };

        /// <summary>
        /// The e-mail slots of a contact (PSETID_Address numbers): display name, address type,
        /// address, original display name and original entry id of Email1, Email2 and Email3;
        /// CreateContactAddress takes the offset of a slot's first entry.
        /// </summary>
        static readonly int[] ContactEmailIds = {
            0x8080, 0x8082, 0x8083, 0x8084, 0x8085,
            0x8090, 0x8092, 0x8093, 0x8094, 0x8095,
            0x80A0, 0x80A2, 0x80A3, 0x80A4, 0x80A5 };

        static readonly uint[] EntryColumns = {
            OutlookAddressEntry.EntryIdTag, OutlookAddressEntry.DisplayNameTag, OutlookAddressEntry.UserDNTag,
            OutlookAddressEntry.AddressTypeTag, OutlookAddressEntry.EmailAddressTag, OutlookAddressEntry.SMTPAddressTag,
            OutlookAddressEntry.AccountTag };

        /// <summary>
        /// The address book's global list, read once.
        /// </summary>
        internal unsafe List<OutlookAddressEntry> GlobalList
        {
            get
            {
                if (_GlobalList == null)
                {
                    IABContainer* container = null;
                    uint objectType;
                    int hr = _Logon.NativeAddrBook->OpenEntry(null, MAPI_BEST_ACCESS, &objectType, (IUnknown**)&container);
                    if (hr < 0)
                    {
                        DebugWriter.COMException(Res.StrOutlookCannotOpenAddrEntry, hr);
                    }
                    try
                    {
                        Module1.GetBinaryProp((IMAPIProp*)container, PR_ENTRYID, ref _GlobalEntryID);
                        _GlobalList = ReadEntries(container);
                    }
                    finally
                    {
                        container->Release();
                    }
                }
                return _GlobalList;
            }
        }

        unsafe List<OutlookAddressEntry> ReadEntries(IABContainer* container)
        {
            List<OutlookAddressEntry> result = new List<OutlookAddressEntry>();
            IMAPITable* table = null;
            _SRowSet* rows = null;
            int hr = container->GetContentsTable(0, &table);
            if (hr >= 0)
            {
                hr = Mapi32.HrQueryAllRows(table, EntryColumns, null, 0, &rows);
                table->Release();
            }
            if (hr < 0)
            {
                DebugWriter.COMException(Res.StrOutlookCannotOpenAddrEntry, hr);
            }
            for (int i = 0; i < rows->cRows; i++)
            {
                OutlookAddressEntry entry = CreateAddressEntry(rows->Row(i)->lpProps);
                if (entry != null)
                {
                    result.Add(entry);
                }
            }
            Mapi32.FreeProws(rows);
            return result;
        }

        public virtual IOutlookAddressEntry GetAddressEntryBySMTP(string address)
        {
            foreach (OutlookAddressEntry entry in GlobalList)
            {
                if (Same(entry.SMTPAddress, address) || (Same(entry.AddressType, "SMTP") && Same(entry.EmailAddress, address)))
                {
                    return entry;
                }
            }
            return null;
        }

        public virtual IOutlookAddressEntry GetAddressEntryByDN(string address)
        {
            foreach (OutlookAddressEntry entry in GlobalList)
            {
                if (Same(entry.UserDN, address) || (Same(entry.AddressType, "EX") && Same(entry.EmailAddress, address)))
                {
                    return entry;
                }
            }
            return null;
        }

        /// <summary>
        /// An alias, else a name the address book resolves to exactly one entry.
        /// </summary>
        public virtual unsafe IOutlookAddressEntry GetAddressEntryByAlias(string address)
        {
            foreach (OutlookAddressEntry entry in GlobalList)
            {
                if (Same(entry.Account, address))
                {
                    return entry;
                }
            }
            byte[] entryId;
            if (_Logon.NativeAddrBook->ResolveName(address, 0, out entryId) >= 0)
            {
                return FindEntry(entryId);
            }
            return null;
        }

        OutlookAddressEntry FindEntry(byte[] entryId)
        {
            if (entryId == null)
            {
                return null;
            }
            ulong hash = Crc64.Compute(entryId);
            foreach (OutlookAddressEntry entry in GlobalList)
            {
                if (entry.EntryId != null && Crc64.Compute(entry.EntryId) == hash)
                {
                    return entry;
                }
            }
            return null;
        }

        static bool Same(string first, string second)
        {
            return !string.IsNullOrEmpty(first) && string.Compare(first, second, StringComparison.OrdinalIgnoreCase) == 0;
        }

        public virtual IOutlookAddress GetAddressFromCheck(IOutlookCheckEmail emailCheck)
        {
            if (emailCheck == null)
            {
                NativeMethods.ThrowHResult(E_POINTER);
            }
            IOutlookAddress address = emailCheck.EntryId == null ? null : CreateAddressFromEntryId(emailCheck.EntryId);
            if (address == null)
            {
                OutlookAddress created = new OutlookAddress(_Logon, null, false);
                created.Properties.Init(OutlookAddress.TypeTagId, string.IsNullOrEmpty(emailCheck.Type) ? "SMTP" : emailCheck.Type);
                created.Properties.Init(OutlookAddress.DisplayNameTagId, emailCheck.Name ?? emailCheck.Email ?? string.Empty);
                created.Properties.Init(OutlookAddress.OriginalAddressTagId, emailCheck.Address ?? emailCheck.Email ?? string.Empty);
                created._Email = emailCheck.Email ?? emailCheck.Address;
                address = created;
            }
            return address;
        }

        /// <summary>
        /// The address an entry id names: an address-book entry, a one-off address or a contact
        /// group; null when it names none of them.
        /// </summary>
        internal unsafe IOutlookAddress CreateAddressFromEntryId(byte[] entryId)
        {
            string displayName, type, address;
            if (ParseOneOff(entryId, out displayName, out type, out address))
            {
                return CreateAddress(entryId, displayName, type, address, address, false);
            }
            OutlookAddressEntry entry = FindEntry(entryId);
            if (entry != null)
            {
                return CreateAddress(entryId, entry.DisplayName, entry.AddressType, entry.EmailAddress, string.IsNullOrEmpty(entry.SMTPAddress) ? entry.EmailAddress : entry.SMTPAddress, _Logon.IsGroupEntryId(entryId));
            }
            IMessage* message = null;
            uint objectType;
            if (_Logon.NativeSession->OpenEntry(entryId, MAPI_BEST_ACCESS, &objectType, (IUnknown**)&message) >= 0)
            {
                try
                {
                    string messageClass = null, name = null;
                    Module1.GetStringProp((IMAPIProp*)message, PR_MESSAGE_CLASS, ref messageClass);
                    if (string.Compare(messageClass, "IPM.DistList", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        Module1.GetStringProp((IMAPIProp*)message, PR_SUBJECT, ref name);
                        byte[] parentEntry = null;
                        Module1.GetBinaryProp((IMAPIProp*)message, PR_PARENT_ENTRYID, ref parentEntry);
                        OutlookPersonalDistlist group = new OutlookPersonalDistlist(_Logon, _FolderLoader.CreateFolderInfo(parentEntry));
                        group.Properties.Init(OutlookAddress.EntryIdTagId, entryId);
                        group.Properties.Init(OutlookAddress.DisplayNameTagId, name ?? string.Empty);
                        return group;
                    }
                }
                finally
                {
                    message->Release();
                }
            }
            return null;
        }

        OutlookAddress CreateAddress(byte[] entryId, string displayName, string type, string address, string email, bool isGroup)
        {
            OutlookAddress result = new OutlookAddress(_Logon, null, false);
            result.Properties.Init(OutlookAddress.TypeTagId, type ?? "SMTP");
            result.Properties.Init(OutlookAddress.DisplayNameTagId, displayName ?? string.Empty);
            result.Properties.Init(OutlookAddress.OriginalAddressTagId, address ?? string.Empty);
            result.Properties.Init(OutlookAddress.RecipientTypeTagId, (int)OutlookAddressType.To);
            result.Properties.Init(OutlookAddress.EntryIdTagId, entryId);
            result._Email = email;
            result._IsDistlist = isGroup;
            return result;
        }

        /// <summary>
        /// Reads MAPI's one-off entry id: flags, the one-off uid, version and flags, then display
        /// name, address type and address as zero-ended Unicode strings.
        /// </summary>
        static bool ParseOneOff(byte[] entryId, out string displayName, out string type, out string address)
        {
            displayName = type = address = null;
            if (entryId == null || entryId.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < 16; i++)
            {
                if (entryId[4 + i] != OneOffUid[i])
                {
                    return false;
                }
            }
            string[] parts = Encoding.Unicode.GetString(entryId, 24, entryId.Length - 24).Split('\0');
            if (parts.Length < 3)
            {
                return false;
            }
            displayName = parts[0];
            type = parts[1];
            address = parts[2];
            return true;
        }

        /// <summary>
        /// The members of a distribution list or contact group, read once and kept by the
        /// group's entry hash.
        /// </summary>
        public virtual unsafe IOutlookAddressCollection GetAddressMembers(IOutlookAddress group)
        {
            if (group == null)
            {
                NativeMethods.ThrowHResult(E_POINTER);
            }
            IOutlookAddressCollection members;
            if (_AddressGroups.TryGetValue(group.EntryHash, out members))
            {
                return members;
            }
            if (string.Compare(group.Type, OutlookPersonalDistlist.AddressType, StringComparison.OrdinalIgnoreCase) == 0)
            {
                members = ((OutlookAddress)group).LoadDistlist();
            }
            else
            {
                OutlookAddressCollection list = new OutlookAddressCollection(_Logon);
                IABContainer* container = null;
                uint objectType;
                int hr = _Logon.NativeAddrBook->OpenEntry(group.EntryId, MAPI_BEST_ACCESS, &objectType, (IUnknown**)&container);
                if (hr < 0 || objectType != MAPI_DISTLIST)
                {
                    if (hr >= 0)
                    {
                        container->Release();
                    }
                    DebugWriter.WriteDebug("{0}: {1}", DebugWriter.GetPrefix(114), Res.StrOutlookCannotOpenDistList);
                    return null;
                }
                try
                {
                    foreach (OutlookAddressEntry entry in ReadEntries(container))
                    {
                        list.Add(CreateAddress(entry.EntryId, entry.DisplayName, entry.AddressType, entry.EmailAddress,
                            string.IsNullOrEmpty(entry.SMTPAddress) ? entry.EmailAddress : entry.SMTPAddress, _Logon.IsGroupEntryId(entry.EntryId)));
                    }
                }
                finally
                {
                    container->Release();
                }
                list.ParentEntryId = group.EntryId;
                list.Type = AddressCollectionType.EntryArray;
                list.IsLoaded = true;
                members = list;
            }
            _AddressGroups[group.EntryHash] = members;
            return members;
        }

        /// <summary>
        /// The addresses of a contacts folder: every filled e-mail slot of its contacts and its
        /// contact groups, read once and kept by the folder's entry hash.
        /// </summary>
        public virtual IOutlookAddressCollection GetFolderMembers(IOutlookFolderInfo folder)
        {
            if (folder == null)
            {
                NativeMethods.ThrowHResult(E_POINTER);
            }
            IOutlookAddressCollection members;
            if (_AddressGroups.TryGetValue(folder.EntryHash, out members))
            {
                return members;
            }
            OutlookAddressCollection list = new OutlookAddressCollection(_Logon);
            foreach (IOutlookItem item in _Logon.ItemLoader.GetItems(null, folder))
            {
                if (item.ItemType != OutlookItemType.Contact || ((IOutlookContact)item).IsGroup)
                {
                    continue;
                }
                for (int offset = 0; offset < ContactEmailIds.Length; offset += 5)
                {
                    OutlookAddress address = (OutlookAddress)CreateContactAddress(item, offset);
                    if (!string.IsNullOrEmpty(address.OriginalAddress))
                    {
                        list.Add(address);
                    }
                }
            }
            foreach (IOutlookAddress group in _FolderLoader.GetSubGroups(folder))
            {
                list.Add(group);
            }
            list.ParentEntryId = folder.EntryId;
            list.Type = AddressCollectionType.ContactFolder;
            list.IsLoaded = true;
            list.IsDirty = false;
            _AddressGroups[folder.EntryHash] = list;
            return list;
        }

        public virtual bool UpdateFolderGroup(IOutlookFolderInfo folder, IOutlookAddress address)
        {
            if (folder == null || address == null)
            {
                NativeMethods.ThrowHResult(E_POINTER);
            }
            return UpdateAddressCollection(GetFolderMembers(folder), address);
        }

        /// <summary>
        /// Shows or hides one of a contact's e-mail slots (0 to 2) in the address book.
        /// </summary>
        public virtual unsafe bool SetEmailVisibility(IOutlookItem item, int id, bool visible)
        {
            if (item == null)
            {
                NativeMethods.ThrowHResult(E_POINTER);
            }
            if (id < 0 || id > 2)
            {
                return false;
            }
            IMAPIProp* native = ((OutlookItem)item).CreateNative();
            uint tag = 0;
            int mask = 0;
            int hr = Module1.GetNamedPropTag(native, OutlookAddress.PSETID_Address, null, 0x0003, true, ref tag, AddressBookProviderArrayType);
            if (hr >= 0)
            {
                Module1.GetLongProp(native, tag, ref mask);
                mask = visible ? mask | (1 << id) : mask & ~(1 << id);
                hr = Module1.SetLongProp(native, tag, mask);
            }
            if (hr < 0)
            {
                DebugWriter.WriteDebug("{0}: failed with code: [0x{1:X8}]", DebugWriter.GetPrefix(119), hr);
                return false;
            }
            item.IsDirty = true;
            return true;
        }

        /// <summary>
        /// The path of a contact group: its store, its folders and its name, separated by '\'.
        /// </summary>
        public virtual unsafe string GetPersonalGroupPath(byte[] entryId)
        {
            OutlookPersonalDistlist group = entryId == null ? null : CreateAddressFromEntryId(entryId) as OutlookPersonalDistlist;
            if (group == null || group.ParentFolder == null)
            {
                DebugWriter.WriteDebug("{0}: group not found", DebugWriter.GetPrefix(120));
                return null;
            }
            StringBuilder path = new StringBuilder();
            foreach (IOutlookPathItem item in group.ParentFolder.FullPath)
            {
                if (item.FolderType != OutlookFolderType.TopFolder)
                {
                    path.Append(item.DisplayName).Append('\\');
                }
            }
            return path.Append(group.DisplayName).ToString();
        }

        /// <summary>
        /// An e-mail slot of a contact; it reads and writes the slot's properties on the contact.
        /// </summary>
        unsafe IOutlookObject CreateContactAddress(IOutlookItem parent, int offset)
        {
            OutlookItem contact = (OutlookItem)parent;
            IMAPIProp* native = contact.CreateNative();
            uint[] tags = new uint[4];
            ushort[] types = { 0x001F, 0x001F, 0x001F, 0x0102 };
            int[] slot = { ContactEmailIds[offset + 3], ContactEmailIds[offset + 1], ContactEmailIds[offset + 2], ContactEmailIds[offset + 4] };
            for (int i = 0; i < tags.Length; i++)
            {
                int hr = Module1.GetNamedPropTag(native, OutlookAddress.PSETID_Address, null, types[i], true, ref tags[i], slot[i]);
                if (hr < 0)
                {
                    DebugWriter.COMException(string.Format("{0}: failed", DebugWriter.GetPrefix(119)), hr);
                }
            }
            return new OutlookContactEmail(_Logon, contact, tags);
        }

        public virtual void Close(bool closeGroups, bool ignoreErrors)
        {
            if (closeGroups)
            {
                foreach (IOutlookAddressCollection group in new List<IOutlookAddressCollection>(_AddressGroups.Values))
                {
                    try
                    {
                        if (group.IsDirty)
                        {
                            group.Save();
                        }
                        group.ReleaseInternalObject(false, true);
                    }
                    catch (Exception)
                    {
                        if (!ignoreErrors)
                        {
                            throw;
                        }
                    }
                }
                _AddressGroups.Clear();
            }
            foreach (IOutlookAddress item in _Items)
            {
                item.ReleaseInternalObject(false, true);
            }
            _Items.Clear();
            _GlobalList = null;
        }

        /// <summary>
        /// Saves every changed group and contacts-folder member list.
        /// </summary>
        public virtual void Save()
        {
            foreach (IOutlookAddressCollection group in _AddressGroups.Values)
            {
                if (group.IsDirty)
                {
                    group.Save();
                }
            }
        }
    }

    /// <summary>
    /// One e-mail slot of a contact (Email1, Email2 or Email3), whose values are the contact's
    /// slot properties: original display name, address type, address and original entry id.
    /// </summary>
    internal class OutlookContactEmail : OutlookAddress
    {
        readonly uint[] _Tags;

        internal OutlookContactEmail(IOutlookLogon logon, OutlookItem contact, uint[] tags)
            : base(logon, contact, true)
        {
            _Tags = tags;
            _Email = OriginalAddress;
        }

        public override uint DisplayNameTag
        {
            get { return _Tags == null ? DisplayNameTagId : _Tags[0]; }
        }

        public override uint TypeTag
        {
            get { return _Tags == null ? TypeTagId : _Tags[1]; }
        }

        public override uint OriginalAddressTag
        {
            get { return _Tags == null ? OriginalAddressTagId : _Tags[2]; }
        }

        public override uint EntryIdTag
        {
            get { return _Tags == null ? EntryIdTagId : _Tags[3]; }
        }

        /// <summary>
        /// A change is written into the contact's message at once, so it is saved with the
        /// contact (which knows nothing of its slot objects).
        /// </summary>
        public override bool IsDirty
        {
            set
            {
                base.IsDirty = value;
                if (value)
                {
                    UpdateInternalObject();
                }
            }
        }
    }
}
