/*
 * The MAPI half of OutlookMessage: the recipients read from and written back to the message's
 * recipient table, the text and HTML bodies, the received date, and the message as MIME through
 * MAPI's converter session.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
    public partial class OutlookMessage
    {
        const uint PR_ROWID = 0x30000003;
        const uint PR_RECIPIENT_TYPE = 0x0C150003;
        const uint PR_DISPLAY_NAME = 0x3001001F;
        const uint PR_EMAIL_ADDRESS = 0x3003001F;
        const uint PR_ADDRTYPE = 0x3002001F;
        const uint PR_SMTP_ADDRESS = 0x39FE001F;
        const uint PR_BODY = 0x1000001F;
        const uint PR_HTML = 0x10130102;
        const uint PR_NATIVE_BODY_INFO = 0x10160003;
        const uint PR_MESSAGE_DELIVERY_TIME = 0x0E060040;
        const uint PR_REPLY_RECIPIENT_ENTRIES = 0x004F0102;
        const uint PR_REPLY_RECIPIENT_NAMES = 0x0050001F;
        const int MAPI_TO = 1;
        const int MAPI_CC = 2;
        const int MAPI_BCC = 3;

        static readonly uint[] RecipientColumns = { PR_ROWID, PR_RECIPIENT_TYPE, PR_DISPLAY_NAME, PR_EMAIL_ADDRESS, PR_ADDRTYPE, OutlookItem.PR_ENTRYID, PR_SMTP_ADDRESS };

        public OutlookMessage()
        {
        }

        public OutlookMessage(IOutlookLogon logon, IOutlookItemInfo info)
            : base(logon, info)
        {
        }

        string IOutlookMessage.BodyText
        {
            get { return BodyText; }
            set
            {
                SetValidLongStringProp(PR_BODY, ref _BodyText, value);
                SetValidLongProp<int>(PR_NATIVE_BODY_INFO, ref _NativeBodyInfo, 1);
            }
        }

        /// <summary>
        /// The HTML body is kept as bytes of the item's code page; it becomes the native body.
        /// </summary>
        string IOutlookMessage.BodyHtml
        {
            get { return BodyHtml; }
            set
            {
                DataStream data = new DataStream();
                byte[] bytes = GetCurrentEncoding().GetBytes(value ?? string.Empty);
                data.Write(bytes, 0, bytes.Length);
                DataStream html = null;
                SetValidLongBinaryProp(PR_HTML, ref html, data);
                _BodyHtml = value;
                SetValidLongProp<int>(PR_NATIVE_BODY_INFO, ref _NativeBodyInfo, 3);
            }
        }

        private int _NativeBodyInfo;

        /// <summary>
        /// The body the message was written in (PR_NATIVE_BODY_INFO); without it, HTML when the
        /// message has an HTML body, else text when it has a text body.
        /// </summary>
        public virtual unsafe OutlookBodyType BodyType
        {
            get
            {
                IMAPIProp* native = CreateNative();
                int info = 0;
                if (native != null && Module1.GetLongProp(native, PR_NATIVE_BODY_INFO, ref info) >= 0)
                {
                    switch (info)
                    {
                        case 1: return OutlookBodyType.Text;
                        case 2: return OutlookBodyType.Rtf;
                        case 3: return OutlookBodyType.Html;
                    }
                }
                byte[] html = null;
                string text = null;
                if (native != null && Module1.GetBinaryProp(native, PR_HTML, ref html) >= 0)
                {
                    return OutlookBodyType.Html;
                }
                if (native != null && Module1.GetStringProp(native, PR_BODY, ref text) >= 0)
                {
                    return OutlookBodyType.Text;
                }
                return OutlookBodyType.None;
            }
        }

        double IOutlookMessage.Received
        {
            get
            {
                if (_Received == 0)
                {
                    unsafe
                    {
                        IMAPIProp* native = CreateNative();
                        if (native != null)
                        {
                            Module1.GetDateProp(native, PR_MESSAGE_DELIVERY_TIME, ref _Received);
                        }
                    }
                }
                return _Received;
            }
            set { Received = value; }
        }

        List<IOutlookAddress> IOutlookMessage.To
        {
            get { return To; }
            set { SetRecipients(OutlookAddressType.To, value); }
        }

        List<IOutlookAddress> IOutlookMessage.Cc
        {
            get { return Cc; }
            set { SetRecipients(OutlookAddressType.Cc, value); }
        }

        List<IOutlookAddress> IOutlookMessage.Bcc
        {
            get { return Bcc; }
            set { SetRecipients(OutlookAddressType.Bcc, value); }
        }

        List<IOutlookAddress> IOutlookMessage.ReplyTo
        {
            get { return ReplyTo; }
            set
            {
                List<IOutlookAddress> copy = value == null ? new List<IOutlookAddress>() : new List<IOutlookAddress>(value);
                CollectAllRecipients();
                Utils.SafeSet(ref _ReplyTo, copy);
                _IsReplyToDirty = true;
                IsRecipientsDirty = true;
            }
        }

        void SetRecipients(OutlookAddressType type, List<IOutlookAddress> value)
        {
            List<IOutlookAddress> copy = value == null ? new List<IOutlookAddress>() : new List<IOutlookAddress>(value);
            DeleteRecipient(-1, type);
            foreach (IOutlookAddress address in copy)
            {
                CreateRecipient(-1, type, address);
            }
        }

        private bool _IsReplyToDirty;

        /// <summary>
        /// Reads the recipient table once into the To, Cc and Bcc lists, and the reply-to
        /// addresses into ReplyTo.
        /// </summary>
        internal unsafe void CollectAllRecipients()
        {
            if (_recipientsLoaded)
            {
                return;
            }
            _To = new List<IOutlookAddress>();
            _Cc = new List<IOutlookAddress>();
            _Bcc = new List<IOutlookAddress>();
            IMessage* message = (IMessage*)CreateNative();
            if (message != null)
            {
                IMAPITable* table = null;
                _SRowSet* rows = null;
                int hr = message->GetRecipientTable(0, &table);
                if (hr >= 0)
                {
                    hr = Mapi32.HrQueryAllRows(table, RecipientColumns, null, 0, &rows);
                    table->Release();
                }
                if (hr < 0)
                {
                    DebugWriter.COMException(string.Format("{0}: failed", DebugWriter.GetPrefix(4)), hr);
                }
                for (int i = 0; i < rows->cRows; i++)
                {
                    _SPropValue* props = rows->Row(i)->lpProps;
                    OutlookAddress address = new OutlookAddress(_Logon, this, false);
                    OutlookPropertyContainer container = (OutlookPropertyContainer)address.Properties;
                    for (int p = 1; p < 6; p++)
                    {
                        container.Init(0, props + p);
                    }
                    string smtp = OutlookProfile.PropString(props, 6);
                    address._Email = smtp ?? (string.Compare(OutlookProfile.PropString(props, 4), "SMTP", StringComparison.OrdinalIgnoreCase) == 0 ? OutlookProfile.PropString(props, 3) : null);
                    int type = props[1].ulPropTag == PR_RECIPIENT_TYPE ? props[1].Value.l : MAPI_TO;
                    (type == MAPI_BCC ? _Bcc : type == MAPI_CC ? _Cc : _To).Add(address);
                }
                Mapi32.FreeProws(rows);
            }
            _ReplyTo = ReadReplyTo((IMAPIProp*)message);
            _IsReplyToDirty = false;
            _recipientsLoaded = true;
        }

        /// <summary>
        /// The reply-to addresses, kept as a flat entry list of their entry ids
        /// (PR_REPLY_RECIPIENT_ENTRIES: count, size, then each entry id's size and bytes padded
        /// to four bytes).
        /// </summary>
        unsafe List<IOutlookAddress> ReadReplyTo(IMAPIProp* native)
        {
            List<IOutlookAddress> result = new List<IOutlookAddress>();
            byte[] list = null;
            OutlookAddressLoader loader = _Logon == null ? null : _Logon.AddressLoader as OutlookAddressLoader;
            if (native == null || loader == null || Module1.GetBinaryProp(native, PR_REPLY_RECIPIENT_ENTRIES, ref list) < 0 || list.Length < 8)
            {
                return result;
            }
            int count = BitConverter.ToInt32(list, 0);
            for (int i = 0, offset = 8; i < count && offset + 4 <= list.Length; i++)
            {
                byte[] entryId = new byte[BitConverter.ToInt32(list, offset)];
                Array.Copy(list, offset + 4, entryId, 0, entryId.Length);
                offset += 4 + ((entryId.Length + 3) & ~3);
                IOutlookAddress address = loader.CreateAddressFromEntryId(entryId);
                if (address != null)
                {
                    address.Properties.Init(OutlookAddress.RecipientTypeTagId, (int)OutlookAddressType.ReplyTo);
                    result.Add(address);
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the ReplyTo list as the reply-to entry ids and names (joined by ';').
        /// </summary>
        unsafe int UpdateReplyTo(IMAPIProp* native)
        {
            List<IOutlookAddress> addresses = _ReplyTo == null ? new List<IOutlookAddress>() : _ReplyTo.FindAll(a => !a.IsDeleted);
            _IsReplyToDirty = false;
            if (addresses.Count == 0)
            {
                Module1.DeleteProp(native, PR_REPLY_RECIPIENT_ENTRIES);
                return Module1.DeleteProp(native, PR_REPLY_RECIPIENT_NAMES);
            }
            List<byte> list = new List<byte>(BitConverter.GetBytes(addresses.Count));
            list.AddRange(new byte[4]);
            List<string> names = new List<string>();
            foreach (IOutlookAddress address in addresses)
            {
                byte[] entryId = address.EntryId ?? address.OneOffEntryId ?? new byte[0];
                list.AddRange(BitConverter.GetBytes(entryId.Length));
                list.AddRange(entryId);
                list.AddRange(new byte[((entryId.Length + 3) & ~3) - entryId.Length]);
                names.Add(string.IsNullOrEmpty(address.DisplayName) ? address.Email : address.DisplayName);
            }
            byte[] data = list.ToArray();
            BitConverter.GetBytes(data.Length - 8).CopyTo(data, 4);
            int hr = Module1.SetBinaryProp(native, PR_REPLY_RECIPIENT_ENTRIES, data);
            return hr < 0 ? hr : Module1.SetStringProp(native, PR_REPLY_RECIPIENT_NAMES, string.Join(";", names));
        }

        /// <summary>
        /// Writes the To, Cc and Bcc lists back as the message's whole recipient table, and the
        /// ReplyTo list when it was set.
        /// </summary>
        internal unsafe void UpdateAllRecipients()
        {
            if (!_IsRecipientsDirty || !_recipientsLoaded)
            {
                return;
            }
            IMessage* message = (IMessage*)CreateNative();
            List<IOutlookAddress> all = new List<IOutlookAddress>();
            foreach (List<IOutlookAddress> list in new[] { _To, _Cc, _Bcc })
            {
                if (list != null)
                {
                    all.AddRange(list.FindAll(a => !a.IsDeleted));
                }
            }
            _SRowSet* rows;
            Mapi32.MAPIAllocateBuffer((uint)(16 + sizeof(_SRow) * Math.Max(all.Count, 1)), (void**)&rows);
            rows->cRows = (uint)all.Count;
            for (int i = 0; i < all.Count; i++)
            {
                IOutlookAddress address = all[i];
                _SRow* row = rows->Row(i);
                _SPropValue* props;
                Mapi32.MAPIAllocateBuffer((uint)(sizeof(_SPropValue) * 6), (void**)&props);
                string email = address.OriginalAddress;
                string display = address.DisplayName;
                Module1.SetPropValue(props, PR_RECIPIENT_TYPE, (int)address.RecipientType, props);
                Module1.SetPropValue(props + 1, PR_DISPLAY_NAME, string.IsNullOrEmpty(display) ? email : display, props);
                Module1.SetPropValue(props + 2, PR_EMAIL_ADDRESS, email, props);
                Module1.SetPropValue(props + 3, PR_ADDRTYPE, address.Type, props);
                Module1.SetPropValue(props + 4, OutlookItem.PR_ENTRYID, address.EntryId, props);
                Module1.SetPropValue(props + 5, PR_SMTP_ADDRESS, address.Email ?? string.Empty, props);
                row->cValues = 6;
                row->lpProps = props;
            }
            int hr = message->ModifyRecipients(0, rows);
            Mapi32.FreeProws(rows);
            if (hr >= 0 && _IsReplyToDirty)
            {
                hr = UpdateReplyTo((IMAPIProp*)message);
            }
            if (hr < 0)
            {
                DebugWriter.COMException(string.Format("{0}: failed", DebugWriter.GetPrefix(5)), hr);
            }
            _IsRecipientsDirty = false;
        }

        internal override void ForgetLoadedData()
        {
            base.ForgetLoadedData();
            _recipientsLoaded = false;
            _IsRecipientsDirty = false;
            _BodyText = null;
            _BodyHtml = null;
            _Mime = null;
        }

        internal override void SaveChangesInMemory()
        {
            UpdateAllRecipients();
            base.SaveChangesInMemory();
        }

        /// <summary>
        /// Copies this message, with its recipients and attachments, over dest.
        /// </summary>
        public virtual void CopyPropertiesTo(IOutlookMessage dest)
        {
            CopyItemTo((OutlookItem)dest);
        }

        /// <summary>
        /// The whole message as MIME (RFC 822) data, made by MAPI's converter session; setting it
        /// replaces the message's content with the parsed MIME message.
        /// </summary>
        public virtual unsafe DataStream Mime
        {
            get
            {
                if (_Mime == null)
                {
                    SaveChangesInMemory();
                    IMessage* message = (IMessage*)CreateNative();
                    IConverterSession* converter = null;
                    IStream* stream = null;
                    int hr = Mapi32.CreateConverterSession(&converter);
                    if (hr >= 0)
                    {
                        hr = Mapi32.CreateStreamOnHGlobal(null, &stream);
                    }
                    try
                    {
                        if (hr >= 0)
                        {
                            hr = converter->MAPIToMIMEStm(message, stream, 0);
                        }
                        if (hr < 0)
                        {
                            DebugWriter.COMException(string.Format("{0}: failed", DebugWriter.GetPrefix(1)), hr);
                        }
                        _Mime = new DataStream();
                        long size;
                        stream->Stat(out size);
                        long position;
                        stream->Seek(0, 0, out position);
                        byte[] data = new byte[size];
                        int read;
                        stream->Read(data, data.Length, out read);
                        _Mime.Write(data, 0, read);
                        _Mime.Position = 0;
                    }
                    finally
                    {
                        if (stream != null)
                        {
                            stream->Release();
                        }
                        if (converter != null)
                        {
                            converter->Release();
                        }
                    }
                }
                return _Mime;
            }
            set
            {
                if (value == null || !ValidateMimeMessage(value))
                {
                    throw OutlookExceptions.CannotConvertMimeMessage();
                }
                IMessage* message = (IMessage*)CreateNative();
                IConverterSession* converter = null;
                IStream* stream = null;
                int hr = Mapi32.CreateConverterSession(&converter);
                if (hr >= 0)
                {
                    hr = Mapi32.CreateStreamOnHGlobal(value.ToArray(), &stream);
                }
                try
                {
                    if (hr >= 0)
                    {
                        hr = converter->MIMEToMAPI(stream, message, 0);
                    }
                    if (hr < 0)
                    {
                        DebugWriter.COMException(string.Format("{0}: {1}", DebugWriter.GetPrefix(2), Res.StrCannotConvertMimeMessage), hr);
                    }
                }
                finally
                {
                    if (stream != null)
                    {
                        stream->Release();
                    }
                    if (converter != null)
                    {
                        converter->Release();
                    }
                }
                ForgetLoadedData();
                CreateInternetHeaders(value);
                _Mime = Utils.CopyDataStream(null, value);
                IsDirty = true;
            }
        }
    }
}
