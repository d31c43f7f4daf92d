/*
 * The MAPI half of OutlookAddress: the constructors, one-off entry ids made by the address book,
 * group membership (an address-book distribution list or a contact group), and the member list
 * of a contact group, kept as entry ids in the contact group's member properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
    public partial class OutlookAddress
    {
        internal const uint MAPI_UNICODE = 0x80000000;
        internal static readonly Guid PSETID_Address = new Guid("00062004-0000-0000-C000-000000000046");
        /// <summary>PidLidDistributionListMembers and PidLidDistributionListOneOffMembers.</summary>
        internal const int DistributionListMembers = 0x8055;
        internal const int DistributionListOneOffMembers = 0x8054;

        public OutlookAddress()
            : this(null, null, false)
        {
        }

        /// <summary>
        /// An internal address (a sender or an account's address) reads and writes its values on
        /// its parent item's message; others keep them here until they are saved as recipients.
        /// </summary>
        public OutlookAddress(IOutlookLogon logon, OutlookItem parent, [MarshalAs(UnmanagedType.U1)] bool isInternal)
        {
            _NativeObject = new MapiPropWrapper();
            _Logon = logon;
            _ParentItem = parent;
            _IsInternal = isInternal;
            _Properties = (OutlookPropertyContainer)Properties;
            SetEventHandlers();
        }

        protected internal override unsafe IMAPIProp* CreateNative()
        {
            IMAPIProp* native = _NativeObject.interface_ptr;
            if (native == null && _IsInternal && _ParentItem != null)
            {
                native = _ParentItem.CreateNative();
            }
            return native;
        }

        /// <summary>
        /// The one-off entry id of the address (display name, type and address), made once.
        /// </summary>
        byte[] IOutlookAddress.OneOffEntryId
        {
            set { OneOffEntryId = value; }
            get
            {
                if (_OneOffEntryId == null)
                {
                    string address = OriginalAddress, type = Type, displayName = DisplayName;
                    if (!string.IsNullOrEmpty(address))
                    {
                        _OneOffEntryId = CreateOneOff(_Logon, address, type, string.IsNullOrEmpty(displayName) ? address : displayName);
                    }
                }
                return _OneOffEntryId;
            }
        }

        /// <summary>
        /// The entry id of an address outside the address book: a one-off entry id.
        /// </summary>
        protected virtual byte[] CreateEntryID(IOutlookLogon logon, string email, string addressType, string displayName)
        {
            return CreateOneOff(logon, email, addressType, displayName);
        }

        static unsafe byte[] CreateOneOff(IOutlookLogon logon, string email, string addressType, string displayName)
        {
            OutlookLogon owner = logon as OutlookLogon;
            if (owner == null || !owner.IsConnected)
            {
                return null;
            }
            byte[] entryId;
            int hr = owner.NativeAddrBook->CreateOneOff(displayName, addressType, email, MAPI_UNICODE, out entryId);
            if (hr < 0)
            {
                DebugWriter.COMException(string.Format("{0}: failed: one-off entry id", DebugWriter.GetPrefix(114)), hr);
            }
            return entryId;
        }

        public virtual bool IsGroup
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (_IsDistlist || string.Compare(Type, OutlookPersonalDistlist.AddressType, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
                OutlookLogon logon = _Logon as OutlookLogon;
                return logon != null && logon.IsGroupEntryId(EntryId);
            }
        }

        public virtual IOutlookFolderInfo ParentFolder
        {
            get { return null; }
        }

        /// <summary>
        /// The members of a group; null for an address that is no group.
        /// </summary>
        public virtual IOutlookAddressCollection Members
        {
            get
            {
                if (!IsGroup || _Logon == null)
                {
                    return null;
                }
                return _Logon.AddressLoader.GetAddressMembers(this);
            }
        }

        /// <summary>
        /// Writes members as the member list of the contact group behind this address; false for
        /// an address that is no contact group.
        /// </summary>
        public virtual unsafe bool UpdateMembers(IOutlookAddressCollection members)
        {
            IMAPIProp* native = OpenGroupMessage();
            if (native == null || members == null)
            {
                return false;
            }
            List<byte[]> entries = new List<byte[]>();
            List<byte[]> oneOffs = new List<byte[]>();
            foreach (IOutlookAddress member in members)
            {
                byte[] oneOff = member.OneOffEntryId;
                entries.Add(member.EntryId ?? oneOff);
                oneOffs.Add(oneOff ?? member.EntryId);
            }
            uint membersTag = 0, oneOffTag = 0;
            int hr = Module1.GetNamedPropTag(native, PSETID_Address, null, 0x1102, true, ref membersTag, DistributionListMembers);
            if (hr >= 0)
            {
                hr = Module1.GetNamedPropTag(native, PSETID_Address, null, 0x1102, true, ref oneOffTag, DistributionListOneOffMembers);
            }
            if (hr >= 0)
            {
                hr = Module1.SetBinariesProp(native, membersTag, entries.ToArray());
            }
            if (hr >= 0)
            {
                hr = Module1.SetBinariesProp(native, oneOffTag, oneOffs.ToArray());
            }
            if (hr >= 0)
            {
                hr = native->SaveChanges(0);
            }
            if (hr < 0)
            {
                DebugWriter.COMException(Res.StrOutlookFailedUpdateMembers, hr);
            }
            members.IsDirty = false;
            return true;
        }

        /// <summary>
        /// The contact group's member list, read from its member properties; each member is an
        /// address-book entry or a one-off address.
        /// </summary>
        internal unsafe IOutlookAddressCollection LoadDistlist()
        {
            OutlookAddressCollection result = new OutlookAddressCollection(_Logon);
            result.ParentEntryId = EntryId;
            result.Type = AddressCollectionType.PersonalGroup;
            IMAPIProp* native = OpenGroupMessage();
            if (native != null)
            {
                uint tag = 0;
                byte[][] entries = null;
                if (Module1.GetNamedPropTag(native, PSETID_Address, null, 0x1102, false, ref tag, DistributionListMembers) >= 0)
                {
                    Module1.GetBinariesProp(native, tag, ref entries);
                }
                OutlookAddressLoader loader = _Logon.AddressLoader as OutlookAddressLoader;
                foreach (byte[] entryId in entries ?? new byte[0][])
                {
                    IOutlookAddress member = loader.CreateAddressFromEntryId(entryId);
                    if (member != null)
                    {
                        result.Add(member);
                    }
                }
            }
            result.IsLoaded = true;
            result.IsDirty = false;
            return result;
        }

        /// <summary>
        /// The message of the contact group this address names: the attached one, or the one
        /// opened by entry id.
        /// </summary>
        unsafe IMAPIProp* OpenGroupMessage()
        {
            IMAPIProp* native = _NativeObject.interface_ptr;
            OutlookLogon logon = _Logon as OutlookLogon;
            if (native == null && logon != null && logon.IsConnected && EntryId != null && string.Compare(Type, OutlookPersonalDistlist.AddressType, StringComparison.OrdinalIgnoreCase) == 0)
            {
                IMessage* message = null;
                uint objectType;
                if (logon.NativeSession->OpenEntry(EntryId, 0x00000011, &objectType, (IUnknown**)&message) >= 0)
                {
                    _NativeObject.Attach((IMAPIProp*)message);
                    message->Release();
                    native = _NativeObject.interface_ptr;
                }
            }
            return native;
        }

        public override unsafe void SaveChanges([MarshalAs(UnmanagedType.U1)] bool keepOpen)
        {
            OutlookPropertyContainer props = _Properties;
            if (props != null && props.IsDirty)
            {
                props.Update();
            }
            IMAPIProp* native = _NativeObject.interface_ptr;
            if (native != null && IsDirty)
            {
                native->SaveChanges(0);
            }
            _IsDirty = false;
        }

        public override void UpdateInternalObject()
        {
            OutlookPropertyContainer props = _Properties;
            if (props != null)
            {
                props.Update();
            }
        }
    }
}
