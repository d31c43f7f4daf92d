/*
 * Wraps a native MAPI message as an Outlook item. Body text and HTML are read from message
 * properties on first access and cached. From and Sender address wrappers are created lazily, and
 * recipient lists are loaded through CollectAllRecipients before every read or edit. Recipient
 * edits set IsRecipientsDirty, which also marks the item dirty. SaveChanges flushes the sender,
 * from and recipients before the base save, and ReleaseInternalObject saves (when connected),
 * releases those children and resets recipient state. Private helpers scan MIME-style header
 * lines, both to judge whether a stream looks like a MIME message and to create internet headers
 * from the header names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TordeLor.Common;
using TordeLor.Engine;
using System.ComponentModel;
using System.Windows.Forms;

namespace TordeLor.Component.Outlook.Native
{
    public partial class OutlookMessage : OutlookItem, IOutlookMessage
    {
        /// <summary>
        /// Reset to false in ReleaseInternalObject; set through IsRecipientsDirty so the item-level
        /// dirty flag follows.
        /// </summary>
        internal bool _IsRecipientsDirty = false;
        internal bool _AutoIgnore;

        /// <summary>
        /// A null cache means the value has not been read yet; ClearData sets both fields back to
        /// null so the next get reads the native property again.
        /// </summary>
        internal string _BodyText;
        internal string _BodyHtml;
        private OutlookBodyType _BodyType;

        internal DataStream _Mime = null;

        internal OutlookFromAddress _From;
        internal OutlookSenderAddress _Sender;
        public List<IOutlookAddress> _To;
        public List<IOutlookAddress> _Cc;
        public List<IOutlookAddress> _Bcc;
        public List<IOutlookAddress> _ReplyTo;
        private bool _recipientsLoaded = false;
        
        /// <summary>
        /// Besides being released and disposed with this message, a non-null pointer here turns on
        /// the secure-change check in SaveChanges.
        /// </summary>
        private readonly MapiObjectHandle _OriginalNativeObject = new MapiObjectHandle();

        public virtual bool IsRecipientsDirty
        {
            get
            {
                return _IsRecipientsDirty;
            }
            set
            {
                _IsRecipientsDirty = value;
                // Any assignment, including false, marks the whole item dirty.
                IsDirty = true;
            }
        }   

        public virtual string BodyText
        {
            get
            {
                // The cache field is passed by reference so the shared helper can fill it from
                // PR_BODY.
                return GetValidLongStringProp(PR_BODY, ref _BodyText);
            }
        }

        public virtual string BodyHtml
        {
            get
            {
                // The HTML is read once as raw PR_HTML bytes and decoded with the message's
                // current encoding. When no stream comes back, the getter throws instead of
                // returning null, so callers must expect an exception for messages without HTML.
                if (_BodyHtml == null)
                {
                    DataStream stream = null;
                    GetValidLongBinaryProp(PR_HTML, ref stream);
                    if (stream != null)
                    {
                        _BodyHtml = this.GetCurrentEncoding().GetString(stream.ToArray());
                    }
                    else
                    {
                        throw OutlookExceptions.CannotConvertMsgMessage();
                    }
                }
                return _BodyHtml;
            }
        }

        public virtual IOutlookAddress From
        {
            get
            {
                if (_From == null)
                {
                    _From = new OutlookFromAddress(this);
                }
                return _From;
            }
            set
            {
                // The setter copies five fields into this message's own wrapper instead of
                // replacing it, so the wrapper stays bound to this message. The first this.From
                // read creates it, and every later read returns the same object.
                this.From.EntryId = value.EntryId;
                this.From.OriginalAddress = value.OriginalAddress;
                this.From.DisplayName = value.DisplayName;
                this.From.Type = value.Type;
                this.From.LongEntryId = value.LongEntryId;
            }
        }

        public virtual IOutlookAddress Sender
        {
            get
            {
                if (_Sender == null)
                {
                    _Sender = new OutlookSenderAddress(this);
                }
                return _Sender;
            }
            set
            {
                // Same copy-into-wrapper pattern as From, applied to the sender wrapper.
                this.Sender.EntryId = value.EntryId;
                this.Sender.OriginalAddress = value.OriginalAddress;
                this.Sender.DisplayName = value.DisplayName;
                this.Sender.Type = value.Type;
                this.Sender.LongEntryId = value.LongEntryId;
            }
        }

        private double _Received;
        public virtual unsafe double Received
        {
            set
            {
                // The native object must exist before the pointer below is used. The value is
                // cached and written to PR_MESSAGE_DELIVERY_TIME at once, and the item is marked
                // dirty.
                this.CreateNative();
                _Received = value;
                Module1.SetDateProp((IMAPIProp*)_NativeObject.interface_ptr, PR_MESSAGE_DELIVERY_TIME, value);
                IsDirty = true;
            }
        }

        public virtual List<IOutlookAddress> To
        {
            get
            {
                // Recipients are collected before each list is returned, so the list reflects the
                // message's recipient table.
                this.CollectAllRecipients();
                return Utils.SafeGet(ref _To);
            }
        }

        public virtual List<IOutlookAddress> Cc
        {
            get
            {
                this.CollectAllRecipients();
                return Utils.SafeGet(ref _Cc);
            }
        }

        public virtual List<IOutlookAddress> Bcc
        {
            get
            {
                this.CollectAllRecipients();
                return Utils.SafeGet(ref _Bcc);
            }
        }

        public virtual List<IOutlookAddress> ReplyTo
        {
            get
            {
                this.CollectAllRecipients();
                return Utils.SafeGet(ref _ReplyTo);
            }
        }
        private bool _IsSecure = false;
        public virtual bool IsSecure
        {
            get { return _IsSecure; }
        }

        /// <summary>
        /// The native object and the recipient lists are prepared first so that the index refers to
        /// the loaded list. The new recipient takes the given address's properties, and the
        /// requested type always overrides the copied one. For a type other than To, Cc or Bcc, the
        /// recipient is created but added to no list, yet the message is still marked
        /// recipient-dirty.
        /// </summary>
        public virtual unsafe IOutlookAddress CreateRecipient(int index, OutlookAddressType type, IOutlookAddress address)
        {
            CreateNative();
            CollectAllRecipients();

            OutlookAddress recipient = new OutlookAddress(this._Logon, this, false);
            if (address != null)
            {
                address.CopyPropertiesTo(recipient);
            }
            if (recipient.RecipientType != type)
            {
                recipient.RecipientType = type;
            }
            switch (type)
            {
                case OutlookAddressType.To:
                    Utils.SafeAdd(ref _To, index, recipient);
                    break;
                case OutlookAddressType.Cc:
                    Utils.SafeAdd(ref _Cc, index, recipient);
                    break;
                case OutlookAddressType.Bcc:
                    Utils.SafeAdd(ref _Bcc, index, recipient);
                    break;
                default: break;
            }
            IsRecipientsDirty = true;
            return recipient;            
        }

        /// <summary>
        /// An index of -1 calls Delete on every recipient of that type and then empties the list;
        /// any other index deletes that one entry, and List throws ArgumentOutOfRangeException when
        /// it is out of range. Types other than To, Cc and Bcc change nothing but still set the
        /// dirty flag.
        /// </summary>
        public virtual unsafe void DeleteRecipient(int index, OutlookAddressType type)
        {
            CreateNative();
            CollectAllRecipients();

            List<IOutlookAddress> target = null;
            switch (type)
            {
                case OutlookAddressType.To:
                    target = this._To;
                    break;
                case OutlookAddressType.Cc:
                    target = this._Cc;
                    break;
                case OutlookAddressType.Bcc:
                    target = this._Bcc;
                    break;
                default: break;
            }
            if (target != null)
            {
                if (index == -1)
                {
                    foreach (IOutlookAddress recipient in target)
                    {
                        recipient.Delete();
                    }
                    target.Clear();
                }
                else
                {
                    IOutlookAddress recipient = target[index];
                    recipient.Delete();
                    target.RemoveAt(index);
                }
            }
            IsRecipientsDirty = true;
        }

        /// <summary>
        /// An index of -1 means the last entry: with three To recipients it becomes 2. When the
        /// stored entry is the same reference as address, it is returned untouched. Otherwise the
        /// entry is deleted and a new one is created at the same index from address, so the
        /// returned object differs from the argument.
        /// </summary>
        public virtual unsafe IOutlookAddress ReplaceRecipient(int index, OutlookAddressType type, IOutlookAddress address)
        {
            CreateNative();
            CollectAllRecipients();

            List<IOutlookAddress> target = null;
            switch (type)
            {
                case OutlookAddressType.To:
                    target = this._To;
                    break;
                case OutlookAddressType.Cc:
                    target = this._Cc;
                    break;
                case OutlookAddressType.Bcc:
                    target = this._Bcc;
                    break;
                default: break;
            }
            if (index == -1)
            {
               index = target.Count - 1;
            }
            IOutlookAddress item = target[index];
            if (item != address)
            {
                DeleteRecipient(index, type);
                item = CreateRecipient(index, type, address);
            }
            return item;
        }

        public override unsafe void ReleaseInternalObject(bool saveChanges, bool releaseNative)
        {
            // With a disconnected logon nothing is saved, and false is passed down to every child
            // release. With a connected logon and saveChanges true, the message is saved before
            // its children are released.
            if (_Logon != null && !_Logon.IsConnected)
            {
                saveChanges = false;
            }
            else if (saveChanges)
            {
                SaveChanges(true);
            }
            // Children are released along with their native objects and then nulled, so the next
            // From or Sender read builds fresh wrappers.
            if (_Sender != null)
            {
                _Sender.ReleaseInternalObject(saveChanges, true);
                _Sender = null;
            }
            if (_From != null)
            {
                _From.ReleaseInternalObject(saveChanges, true);
                _From = null;
            }
            this.ReleaseInternalObjects(_To, saveChanges, true, true);
            this.ReleaseInternalObjects(_Cc, saveChanges, true, true);
            this.ReleaseInternalObjects(_Bcc, saveChanges, true, true);
            _recipientsLoaded = false;
            _IsRecipientsDirty = false;

            if (_OriginalNativeObject.interface_ptr != null)
            {
                _OriginalNativeObject.Release();
            }
            // The base release runs last, after every child and the original handle are gone.
            base.ReleaseInternalObject(saveChanges, releaseNative);
        }

        /// <summary>
        /// Does nothing unless the item is dirty.
        /// </summary>
        public override unsafe void SaveChanges(bool keepOpen)
        {
            if (IsDirty)
            {
                if (_Sender != null)
                {
                    // releaseNative is false here, so the sender and from wrappers write their
                    // changes but stay usable when keepOpen is true.
                    _Sender.ReleaseInternalObject(true, false);
                }
                if (_From != null)
                {
                    _From.ReleaseInternalObject(true, false);
                }
                // Recipients are written before the base save so they commit with the rest of the
                // message.
                this.UpdateAllRecipients();

                base.SaveChanges(keepOpen);
                // This check runs after the base save has already happened. When an original
                // handle is held and the rule property AllowSecureChanged is true, the call
                // throws.
                if ((_OriginalNativeObject.interface_ptr != null) && (RuleProperties != null))
                {
                    bool changedSecure = RuleProperties.Get<bool>("AllowSecureChanged");
                    if (changedSecure)
                    {
                        throw new Exception("Cannot modify secure message");
                    }
                }
            }
        }

        public override void Delete()
        {
           Delete(false);
        }

        /// <summary>
        /// Only the cached body, MIME, address and date fields are reset; recipient lists are left
        /// as they are.
        /// </summary>
        internal void ClearData()
        {
            _BodyText = null;
            _BodyHtml = null;
            _Mime = null;
            _From = null;
            _Sender = null;
            _Received = 0;

            ClearItemObjectData();
        }

        /// <summary>
        /// Binary streams are rejected at once. For each line, up to min(count, 128) bytes are read
        /// until a byte is not a valid header-name character. A line whose run is at least two
        /// characters long counts as a header, and the method returns true as soon as two such
        /// lines are found. For example, "Subject: hi" gives a run of 7 and counts, while "X: y"
        /// gives 1 and does not.
        /// </summary>
        private bool ValidateMimeMessage(DataStream value)
        {
            if (NativeUtils.IsBinaryStream(value))
            {
                return false;
            }
            const int HEADER_MAX = 128;
            int needCount = 0;
            // Here the buffer only supplies the 128-byte limit; no bytes are stored in it.
            byte[] buff = new byte[HEADER_MAX];
            ASCIIParser parser = new ASCIIParser(value);

            int count = parser.GetNextLine();
            if (count > 0)
            {
                do
                {
                    int i = 0;
                    if (0 < count)
                    {
                        while (i < buff.Length)
                        {
                            byte data = (byte)value.ReadByte();
                            if ((data < 33) || (data > 126))
                            {
                                break;
                            }
                            if (!IsValidHeaderNameChar(data))
                            {
                                break;
                            }
                            ++i;
                            if (i >= count)
                            {
                                break;
                            }
                        }
                        if (i > 1)
                        {
                            ++needCount;
                        }
                    }
                    if (needCount > 1)
                    {
                        return true;
                    }
                    parser.SkipLine();
                    count = parser.GetNextLine();
                } while (count > 0);
            }
            return false;
        }

        /// <summary>
        /// Counts the entries with a non-empty Email; a null list gives 0.
        /// </summary>
        private int CountValidRecipients(List<IOutlookAddress> list)
        {
            int validCount = 0;
            if (list != null)
            {
                foreach (IOutlookAddress item in list)
                {
                    if (!string.IsNullOrEmpty(item.Email))
                    {
                        validCount++;
                    }
                }
            }
            return validCount;
        }

        /// <summary>
        /// Uses the same line scan as ValidateMimeMessage, but copies the header-name bytes into
        /// buff. Each line with a non-empty run then creates a header from the first i bytes. Names
        /// longer than 128 bytes are cut at 128.
        /// </summary>
        private unsafe void CreateInternetHeaders(DataStream value)
        {
            CreateNative();
            const int HEADER_MAX = 128;
            byte[] buff = new byte[HEADER_MAX];
            ASCIIParser parser = new ASCIIParser(value);

            int count = parser.GetNextLine();
            if (count > 0)
            {
                do
                {
                    int i = 0;
                    if (0 < count)
                    {
                        while (i < buff.Length)
                        {
                            byte data = (byte)value.ReadByte();
                            
                            if ((data < 33) || (data > 126))
                            {
                                break;
                            }
                            if (!IsValidHeaderNameChar(data))
                            {
                                break;
                            }
                            buff[i] = data;
                            ++i;
                            if (i >= count)
                            {
                                break;
                            }
                        }
                        if (i != 0)
                        {
                            this.CreateEnternetHeader(buff, i);
                        }
                    }
                    parser.SkipLine();
                    count = parser.GetNextLine();
                } while (count > 0);
            }
        }

        /// <summary>
        /// Accepts printable ASCII from 33 to 126 except the listed separators. For example, 'A'
        /// and '-' pass, while ':' and '@' fail, which is how a name ends at the colon.
        /// </summary>
        private bool IsValidHeaderNameChar(byte c)
        {
            if ((c < 33) || (c > 126))
            {
                return false;
            }
            switch (c)
            {
                case (byte)'"':
                case (byte)'(':
                case (byte)')':
                case (byte)',':
                case (byte)'.':
                case (byte)'/':
                case (byte)':': case (byte)';': case (byte)'<': case (byte)'=': case (byte)'>': case (byte)'?': case (byte)'@':
                case (byte)'[': case (byte)'\\': case (byte)']':
                    return false;
                default:
                    return true;
            }
        }

        public void Reserved()
        {
        }

        /// <summary>
        /// When disposing, the original handle is disposed in finally so it is freed even if the
        /// base dispose throws; the finalizer path calls only the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    base.Dispose(true);
                }
                finally
                {
                    ((IDisposable)_OriginalNativeObject).Dispose();
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
