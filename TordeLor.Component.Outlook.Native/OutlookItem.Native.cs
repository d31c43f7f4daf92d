/*
 * The MAPI half of OutlookItem: opening its message (or creating one in its folder, or in the
 * default store's Drafts when it has none), the date, flags, importance, categories and processed
 * rules kept in message properties, the attachment list read from the attachment table, copying
 * an item with its recipients and attachments, and saving (which submits when a send was asked).
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
    public partial class OutlookItem
    {
        internal const uint PR_ENTRYID = 0x0FFF0102;
        internal const uint PR_MESSAGE_CLASS = 0x001A001F;
        internal const uint PR_MESSAGE_FLAGS = 0x0E070003;
        internal const uint PR_MESSAGE_SIZE = 0x0E080003;
        internal const uint PR_IMPORTANCE = 0x00170003;
        internal const uint PR_CLIENT_SUBMIT_TIME = 0x00390040;
        internal const uint PR_LAST_MODIFICATION_TIME = 0x30080040;
        internal const uint PR_INTERNET_CPID = 0x3FDE0003;
        internal const uint PR_ATTACH_NUM = 0x0E210003;
        internal const uint PR_ATTACH_METHOD = 0x37050003;
        internal const uint PR_ATTACHMENT_HIDDEN = 0x7FFE000B;
        internal const uint MAPI_BEST_ACCESS = 0x00000010;
        internal const uint MAPI_MODIFY = 0x00000001;
        internal const uint KEEP_OPEN_READWRITE = 0x00000004;
        internal static readonly Guid PS_PUBLIC_STRINGS = new Guid("00020329-0000-0000-C000-000000000046");
        internal static readonly Guid PS_INTERNET_HEADERS = new Guid("00020386-0000-0000-C000-000000000046");
        const string KeywordsName = "Keywords";
        const string ProcessedRulesName = "ProcessedRules";

        private bool _attachmentsHidden;
        private bool _IsProcessedRulesDirty;

        public OutlookItem()
        {
        }

        public OutlookItem(IOutlookLogon logon, IOutlookItemInfo info)
        {
            _Logon = logon;
            _ItemInfo = info;
            if (info != null)
            {
                EntryId = info.EntryId;
                _Date = info.Date;
            }
        }

        public override bool IsNativeEmpty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                unsafe
                {
                    return _NativeObject.interface_ptr == null;
                }
            }
        }

        /// <summary>
        /// Opens the item's message by entry id; an item without one gets a new message in its
        /// folder (the default store's Drafts when it has no folder), of its kind's class.
        /// </summary>
        protected internal override unsafe IMAPIProp* CreateNative()
        {
            if (_NativeObject.interface_ptr != null)
            {
                return (IMAPIProp*)_NativeObject.interface_ptr;
            }
            OutlookLogon logon = _Logon as OutlookLogon;
            if (logon == null || !logon.IsConnected)
            {
                return null;
            }
            IMessage* message = null;
            int hr;
            if (EntryId != null)
            {
                uint objectType;
                hr = logon.NativeSession->OpenEntry(EntryId, MAPI_BEST_ACCESS | MAPI_MODIFY, &objectType, (IUnknown**)&message);
            }
            else
            {
                OutlookFolderLoader loader = (OutlookFolderLoader)logon.FolderLoader;
                IOutlookFolderInfo folder = ParentFolder ?? loader.GetSpecialFolder(loader.DefaultStorage, OutlookFolderType.Drafts);
                if (folder == null)
                {
                    return null;
                }
                IMAPIFolder* native = null;
                loader.OpenFolder(folder, &native);
                hr = native->CreateMessage(0, &message);
                if (hr >= 0)
                {
                    string messageClass = null;
                    if (OutlookFolderInfo.GetItemClass(ItemType, ref messageClass))
                    {
                        Module1.SetStringProp((IMAPIProp*)message, PR_MESSAGE_CLASS, messageClass);
                    }
                    _ParentFolder = folder.Id;
                    _IsDirty = true;
                }
            }
            if (hr < 0)
            {
                DebugWriter.COMException(string.Format("{0}: failed: open message", DebugWriter.GetPrefix(11)), hr);
            }
            _NativeObject.Attach(message);
            message->Release();
            return (IMAPIProp*)_NativeObject.interface_ptr;
        }

        double IOutlookItem.Date
        {
            get
            {
                if (_Date == 0)
                {
                    unsafe
                    {
                        IMAPIProp* native = CreateNative();
                        if (native != null)
                        {
                            Module1.GetDateProp(native, PR_CLIENT_SUBMIT_TIME, ref _Date);
                        }
                    }
                }
                return _Date;
            }
            set { Date = value; }
        }

        /// <summary>
        /// The message flags of the open message, else those listed in the item's info.
        /// </summary>
        unsafe OutlookMessageFlags ReadFlags()
        {
            IMAPIProp* native = CreateNative();
            int flags = _ItemInfo != null ? (int)_ItemInfo.Flags : 0;
            if (native != null)
            {
                Module1.GetLongProp(native, PR_MESSAGE_FLAGS, ref flags);
            }
            return (OutlookMessageFlags)flags;
        }

        bool IOutlookItem.IsRead
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return IsRead; }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                OutlookMessageFlags flags = Flags;
                OutlookMessageFlags changed = value ? flags | OutlookMessageFlags.Read : flags & ~OutlookMessageFlags.Read;
                if (changed != flags)
                {
                    Flags = changed;
                }
            }
        }

        List<string> IOutlookItem.Categories
        {
            get { return Categories; }
            set
            {
                CollectAllCategories();
                Utils.SafeSet(ref _Categories, value ?? new List<string>());
                IsCategoriesDirty = true;
            }
        }

        public virtual unsafe OutlookImportance Importance
        {
            get
            {
                int value = (int)OutlookImportance.Normal;
                IMAPIProp* native = CreateNative();
                if (native != null)
                {
                    Module1.GetLongProp(native, PR_IMPORTANCE, ref value);
                }
                _Importance = (OutlookImportance)value;
                return _Importance;
            }
            set
            {
                CreateNative();
                _Importance = value;
                int hr = Module1.SetLongProp(CreateNative(), PR_IMPORTANCE, (int)value);
                if (hr < 0)
                {
                    DebugWriter.COMException(string.Format("{0}: failed: set importance", DebugWriter.GetPrefix(22)), hr);
                }
                IsDirty = true;
            }
        }

        /// <summary>
        /// The rules that already ran on the item, kept as packed GUIDs in a named property.
        /// </summary>
        public virtual unsafe List<Guid> ProcessedRules
        {
            get
            {
                if (_ProcessedRules == null)
                {
                    byte[] data = null;
                    uint tag = ProcessedRulesTag(false);
                    if (tag != 0)
                    {
                        Module1.GetBinaryProp(CreateNative(), tag, ref data);
                    }
                    _ProcessedRules = MAPIUtils.BytesToGuids(data);
                }
                return _ProcessedRules;
            }
            set
            {
                _ProcessedRules = value;
                _IsProcessedRulesDirty = true;
                IsDirty = true;
            }
        }

        unsafe uint ProcessedRulesTag(bool create)
        {
            if (_processedProp == 0)
            {
                IMAPIProp* native = CreateNative();
                if (native != null)
                {
                    Module1.GetNamedPropTag(native, PS_PUBLIC_STRINGS, ProcessedRulesName, 0x0102, create, ref _processedProp);
                }
            }
            return _processedProp;
        }

        unsafe void UpdateProcessedRules()
        {
            byte[] data = MAPIUtils.GuidsToBytes(_ProcessedRules);
            uint tag = ProcessedRulesTag(data != null);
            if (tag == 0)
            {
                return;
            }
            int hr = data == null ? Module1.DeleteProp(CreateNative(), tag) : Module1.SetBinaryProp(CreateNative(), tag, data);
            _processedDeleted = data == null;
            if (hr < 0)
            {
                DebugWriter.COMException(string.Format("{0}: failed", DebugWriter.GetPrefix(29)), hr);
            }
            _IsProcessedRulesDirty = false;
        }

        public override unsafe ValueType LastModificationTime
        {
            get
            {
                double date = 0;
                IMAPIProp* native = CreateNative();
                if (native != null && Module1.GetDateProp(native, PR_LAST_MODIFICATION_TIME, ref date) >= 0)
                {
                    return DateTime.FromOADate(date);
                }
                return null;
            }
        }

        public override unsafe uint Size
        {
            get
            {
                int size = 0;
                IMAPIProp* native = CreateNative();
                if (native != null)
                {
                    Module1.GetLongProp(native, PR_MESSAGE_SIZE, ref size);
                }
                return (uint)size;
            }
        }

        /// <summary>
        /// The item's categories, kept in the Keywords named property.
        /// </summary>
        unsafe void CollectAllCategories()
        {
            if (_categoriesLoaded && _Categories != null)
            {
                return;
            }
            string[] keywords = null;
            IMAPIProp* native = CreateNative();
            uint tag = 0;
            if (native != null && Module1.GetNamedPropTag(native, PS_PUBLIC_STRINGS, KeywordsName, 0x101F, false, ref tag) >= 0)
            {
                int hr = Module1.GetStringsProp(native, tag, ref keywords);
                if (hr < 0 && hr != Module1.MAPI_E_NOT_FOUND)
                {
                    DebugWriter.WriteDebug("{0}: failed with code: [0x{1:X8}]", DebugWriter.GetPrefix(28), hr);
                }
            }
            _Categories = new List<string>(keywords ?? new string[0]);
            _categoriesLoaded = true;
        }

        unsafe void UpdateCategories()
        {
            IMAPIProp* native = CreateNative();
            uint tag = 0;
            int hr = Module1.GetNamedPropTag(native, PS_PUBLIC_STRINGS, KeywordsName, 0x101F, true, ref tag);
            if (hr >= 0)
            {
                hr = _Categories == null || _Categories.Count == 0 ? Module1.DeleteProp(native, tag) : Module1.SetStringsProp(native, tag, _Categories.ToArray());
            }
            if (hr < 0)
            {
                DebugWriter.COMException(string.Format("{0}: failed", DebugWriter.GetPrefix(27)), hr);
            }
            _IsCategoriesDirty = false;
        }

        /// <summary>
        /// Reads the attachment table; hidden attachments are listed only with includeHidden.
        /// Attachments already listed keep their objects.
        /// </summary>
        internal unsafe void CollectAllAttachments(bool includeHidden)
        {
            if (_attachmentsLoaded && (_attachmentsHidden || !includeHidden))
            {
                return;
            }
            List<IOutlookAttachment> list = new List<IOutlookAttachment>();
            IMessage* message = (IMessage*)CreateNative();
            if (message != null)
            {
                IMAPITable* table = null;
                _SRowSet* rows = null;
                int hr = message->GetAttachmentTable(0, &table);
                if (hr >= 0)
                {
                    hr = Mapi32.HrQueryAllRows(table, new[] { PR_ATTACH_NUM, PR_ATTACH_METHOD, PR_ATTACHMENT_HIDDEN }, null, 0, &rows);
                    table->Release();
                }
                if (hr < 0)
                {
                    DebugWriter.COMException(string.Format("{0}: failed", DebugWriter.GetPrefix(16)), hr);
                }
                for (int i = 0; i < rows->cRows; i++)
                {
                    _SPropValue* props = rows->Row(i)->lpProps;
                    int id = props[0].Value.l;
                    bool hidden = props[2].ulPropTag == PR_ATTACHMENT_HIDDEN && props[2].Value.b != 0;
                    if (hidden && !includeHidden)
                    {
                        continue;
                    }
                    OutlookAttachment attachment = _Attachments == null ? null : (OutlookAttachment)_Attachments.Find(a => a.Id == id);
                    if (attachment == null)
                    {
                        attachment = new OutlookAttachment(_Logon, this);
                        attachment._Id = id;
                        attachment._IsHidden = hidden;
                        if (props[1].ulPropTag == PR_ATTACH_METHOD)
                        {
                            attachment._Method = (OutlookAttachmentMethod)props[1].Value.l;
                        }
                    }
                    list.Add(attachment);
                }
                Mapi32.FreeProws(rows);
            }
            if (_Attachments != null)
            {
                list.AddRange(_Attachments.FindAll(a => a.Id < 0));
            }
            _Attachments = list;
            _attachmentsLoaded = true;
            _attachmentsHidden = includeHidden;
        }

        /// <summary>
        /// Adds a new attachment at index (-1 appends), with src's method, names and content.
        /// </summary>
        public virtual IOutlookAttachment CreateAttachment(int index, IOutlookAttachment src)
        {
            CollectAllAttachments(true);
            OutlookAttachment attachment = new OutlookAttachment(_Logon, this);
            if (src != null)
            {
                src.CopyPropertiesTo(attachment);
            }
            Utils.SafeAdd(ref _Attachments, index, attachment);
            IsAttachmentsDirty = true;
            return attachment;
        }

        unsafe int DeleteAttachmentInternal(int index)
        {
            OutlookAttachment attachment = (OutlookAttachment)_Attachments[index];
            int hr = 0;
            IMessage* message = (IMessage*)CreateNative();
            if (attachment._Id >= 0 && message != null)
            {
                hr = message->DeleteAttach((uint)attachment._Id, 0);
            }
            if (hr >= 0)
            {
                attachment.ReleaseInternalObject(false, true);
                attachment.IsDeleted = true;
                _Attachments.RemoveAt(index);
            }
            return hr;
        }

        /// <summary>
        /// Deletes one property: by tag, or by name when id is 0.
        /// </summary>
        public virtual unsafe void DeleteProperty(uint id, string name)
        {
            IMAPIProp* native = CreateNative();
            uint tag = id;
            if (tag == 0 && !string.IsNullOrEmpty(name))
            {
                Module1.GetNamedPropTag(native, PS_PUBLIC_STRINGS, name, 0, false, ref tag);
            }
            int hr = tag == 0 ? Module1.MAPI_E_NOT_FOUND : Module1.DeleteProp(native, tag);
            if (hr < 0)
            {
                DebugWriter.COMException(string.Format("{0}: {1}", DebugWriter.GetPrefix(15), Res.StrOutlookCannotDeleteProperty), hr);
            }
            IsDirty = true;
        }

        /// <summary>
        /// A new, unsaved item of the same kind in the same folder, with copies of this item's
        /// properties, recipients and attachments.
        /// </summary>
        public virtual IOutlookItem Clone()
        {
            OutlookItem copy = OutlookItemLoader.CreateOutlookItem(_Logon, ItemType, null);
            copy.ParentFolder = ParentFolder;
            CopyItemTo(copy);
            return copy;
        }

        /// <summary>
        /// Copies the message behind this item, recipients and attachments included, over the
        /// message behind dest (which is created when dest has none).
        /// </summary>
        internal unsafe void CopyItemTo(OutlookItem dest)
        {
            SaveChangesInMemory();
            IMAPIProp* source = CreateNative();
            IMAPIProp* target = dest.CreateNative();
            if (source == null || target == null)
            {
                return;
            }
            int hr = source->CopyTo(new[] { PR_ENTRYID }, target, 0);
            if (hr < 0)
            {
                DebugWriter.COMException(string.Format("{0}: failed", DebugWriter.GetPrefix(79)), hr);
            }
            dest.ForgetLoadedData();
            dest.IsDirty = true;
        }

        /// <summary>
        /// Writes the edited properties and the cached lists (categories, attachments, rules)
        /// into the open message, so that a copy sees them, without saving the message.
        /// </summary>
        internal virtual void SaveChangesInMemory()
        {
            OutlookPropertyContainer properties = _Properties;
            if (properties != null && properties.IsDirty)
            {
                properties.Update();
            }
            if (_IsCategoriesDirty)
            {
                UpdateCategories();
            }
            if (_IsProcessedRulesDirty)
            {
                UpdateProcessedRules();
            }
            if (_Attachments != null)
            {
                foreach (IOutlookAttachment attachment in _Attachments)
                {
                    if (attachment.IsDirty)
                    {
                        attachment.SaveChanges(true);
                    }
                }
            }
        }

        /// <summary>
        /// Drops the lists read from the message, so they are read again.
        /// </summary>
        internal virtual void ForgetLoadedData()
        {
            _Categories = null;
            _categoriesLoaded = false;
            ReleaseInternalObjects<IOutlookAttachment>(_Attachments, false, true, true);
            _Attachments = null;
            _attachmentsLoaded = false;
        }

        /// <summary>
        /// Saves the message (a new one joins its folder); a send asked for through IsSubmit is
        /// done right after. Without keepOpen the message is closed.
        /// </summary>
        public override unsafe void SaveChanges([MarshalAs(UnmanagedType.U1)] bool keepOpen)
        {
            if (!IsDirty && !IsRequireSubmit)
            {
                return;
            }
            IMAPIProp* native = CreateNative();
            if (native == null)
            {
                return;
            }
            SaveChangesInMemory();
            int hr = native->SaveChanges(KEEP_OPEN_READWRITE);
            if (hr < 0)
            {
                DebugWriter.COMException(string.Format("{0}: failed", DebugWriter.GetPrefix(6)), hr);
            }
            if (EntryId == null)
            {
                byte[] entryId = null;
                Module1.GetBinaryProp(native, PR_ENTRYID, ref entryId);
                EntryId = entryId;
            }
            _IsAttachmentsDirty = false;
            _IsDirty = false;
            IOutlookFolderInfo folder = ParentFolder;
            if (folder != null && _Logon != null)
            {
                ((OutlookFolderLoader)_Logon.FolderLoader).RemoveUnsavedItems(folder, this);
            }
            if (IsRequireSubmit)
            {
                hr = ((IMessage*)native)->SubmitMessage(0);
                if (hr < 0)
                {
                    DebugWriter.COMException(string.Format("{0}: failed", DebugWriter.GetPrefix(9)), hr);
                }
                IsRequireSubmit = false;
            }
            if (!keepOpen)
            {
                _NativeObject.Release();
            }
        }

        public override void Close()
        {
            _IsClosed = true;
            ReleaseInternalObject(false, true);
        }

        public override void UpdateInternalObject()
        {
            SaveChangesInMemory();
        }

        /// <summary>
        /// The encoding of the item's Internet code page (PR_INTERNET_CPID), UTF-8 when it has none.
        /// </summary>
        internal unsafe Encoding GetCurrentEncoding()
        {
            int codePage = 0;
            IMAPIProp* native = CreateNative();
            if (native != null && Module1.GetLongProp(native, PR_INTERNET_CPID, ref codePage) >= 0 && codePage != 0)
            {
                try
                {
                    return Encoding.GetEncoding(codePage);
                }
                catch (ArgumentException)
                {
                }
                catch (NotSupportedException)
                {
                }
            }
            return Encoding.UTF8;
        }

        /// <summary>
        /// Registers a header of an imported MIME message as a named Internet-header property.
        /// </summary>
        internal unsafe void CreateEnternetHeader(byte[] name, int length)
        {
            uint tag = 0;
            int hr = Module1.GetNamedPropTag(CreateNative(), PS_INTERNET_HEADERS, Encoding.ASCII.GetString(name, 0, length).ToLowerInvariant(), 0x001F, true, ref tag);
            if (hr < 0)
            {
                DebugWriter.WriteDebug("{0}: failed with code: [0x{1:X8}]", DebugWriter.GetPrefix(3), hr);
            }
        }
    }
}
