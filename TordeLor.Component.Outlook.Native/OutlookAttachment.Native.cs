/*
 * The MAPI half of OutlookAttachment: opening its attachment on the parent item's message (or
 * creating a new one there), saving it, and the message embedded in it.
 */
using System;
using System.Runtime.InteropServices;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
    public partial class OutlookAttachment
    {
        const uint PR_ATTACH_DATA_OBJ = 0x3701000D;
        const uint MAPI_MODIFY = 0x00000001;
        const uint MAPI_CREATE = 0x00000002;

        /// <summary>
        /// A new attachment of parent (by value until a method is set); an existing one gets its
        /// id from the attachment table.
        /// </summary>
        public OutlookAttachment(IOutlookLogon logon, OutlookItem parent)
        {
            _NativeObject = new NativeAttachHandle();
            _Logon = logon;
            _ParentItem = parent;
            _Id = -1;
            _Method = OutlookAttachmentMethod.None;
        }

        protected internal override unsafe IMAPIProp* CreateNative()
        {
            if (_NativeObject.interface_ptr != null)
            {
                return (IMAPIProp*)_NativeObject.interface_ptr;
            }
            OutlookItem parent = _ParentItem;
            IMessage* message = parent == null ? null : (IMessage*)parent.CreateNative();
            if (message == null)
            {
                return null;
            }
            IAttach* attach = null;
            int hr;
            if (_Id >= 0)
            {
                hr = message->OpenAttach((uint)_Id, MAPI_MODIFY, &attach);
            }
            else
            {
                uint number;
                hr = message->CreateAttach(0, &number, &attach);
                _Id = (int)number;
                if (_Method == OutlookAttachmentMethod.None)
                {
                    _Method = OutlookAttachmentMethod.ByValue;
                    Module1.SetLongProp((IMAPIProp*)attach, OutlookItem.PR_ATTACH_METHOD, (int)_Method);
                }
            }
            if (hr < 0)
            {
                DebugWriter.COMException(string.Format("{0}: failed", DebugWriter.GetPrefix(18)), hr);
            }
            _NativeObject.Attach(attach);
            attach->Release();
            return (IMAPIProp*)_NativeObject.interface_ptr;
        }

        /// <summary>
        /// Saves the attachment into its message (the message itself is saved with its item).
        /// </summary>
        public override unsafe void SaveChanges([MarshalAs(UnmanagedType.U1)] bool keepOpen)
        {
            if (!IsDirty || _ParentItem == null)
            {
                return;
            }
            OutlookItem embedded = _EmbeddedItem;
            if (embedded != null)
            {
                embedded.SaveChanges(true);
            }
            IMAPIProp* native = CreateNative();
            int hr = native->SaveChanges(0);
            if (hr < 0)
            {
                DebugWriter.COMException(string.Format("{0}: failed", DebugWriter.GetPrefix(17)), hr);
            }
            _IsDirty = false;
            if (!keepOpen)
            {
                _NativeObject.Release();
            }
        }

        /// <summary>
        /// The message embedded in an attachment of that kind; setting one makes the attachment
        /// an embedded message holding a copy of it.
        /// </summary>
        public virtual unsafe IOutlookItem EmbeddedItem
        {
            get
            {
                if (_EmbeddedItem == null && IsMessage)
                {
                    _EmbeddedItem = OpenEmbedded(0);
                }
                return _EmbeddedItem;
            }
            set
            {
                Method = OutlookAttachmentMethod.EmbededMessage;
                OutlookItem embedded = OpenEmbedded(MAPI_CREATE | MAPI_MODIFY);
                if (value != null)
                {
                    ((OutlookItem)value).CopyItemTo(embedded);
                }
                _EmbeddedItem = embedded;
                SetNativeDirty();
            }
        }

        unsafe OutlookItem OpenEmbedded(uint flags)
        {
            IMAPIProp* native = CreateNative();
            IMessage* message = null;
            int hr = native->OpenProperty(PR_ATTACH_DATA_OBJ, flags, (IUnknown**)&message);
            if (hr < 0)
            {
                DebugWriter.WriteDebug("{0}: failed: embedded message with code: [0x{1:X8}]", DebugWriter.GetPrefix(18), hr);
                return null;
            }
            string messageClass = null;
            Module1.GetStringProp((IMAPIProp*)message, OutlookItem.PR_MESSAGE_CLASS, ref messageClass);
            OutlookItem item = OutlookItemLoader.CreateOutlookItem(_Logon, OutlookItemLoader.ItemTypeOfClass(messageClass), null);
            item._NativeObject.Attach(message);
            message->Release();
            return item;
        }
    }

    public partial class OutlookContact
    {
        /// <summary>
        /// A contact group is a contact item of the distribution-list class.
        /// </summary>
        public virtual unsafe bool IsGroup
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (!_IsGroup)
                {
                    string messageClass = null;
                    IMAPIProp* native = CreateNative();
                    _IsGroup = native != null && Module1.GetStringProp(native, PR_MESSAGE_CLASS, ref messageClass) >= 0
                        && string.Compare(messageClass, "IPM.DistList", StringComparison.OrdinalIgnoreCase) == 0;
                }
                return _IsGroup;
            }
        }

        public virtual void CopyPropertiesTo(IOutlookContact dest)
        {
            CopyItemTo((OutlookItem)dest);
        }
    }
}
