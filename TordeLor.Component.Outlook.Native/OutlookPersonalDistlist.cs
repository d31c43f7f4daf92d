/*
 * Represents a personal distribution list as an address that is always a group. Its recipient
 * type, type string, email and original address are fixed, and their setters discard any
 * assignment. The members are loaded through LoadDistlist. Clone and CopyPropertiesTo carry over
 * only the entry id and display name. ReleaseInternalObject can save the property container, and
 * can release both it and the native object.
 */
using System;

namespace TordeLor.Component.Outlook.Native
{
    public partial class OutlookPersonalDistlist : OutlookAddress
    {
        private IOutlookFolderInfo _ParentFolder;
        public OutlookPersonalDistlist(IOutlookLogon logon, IOutlookFolderInfo parentFolder) : base(logon, null, false)
        {
            // If the body does not finish, Dispose(true) runs in the finally block before the
            // exception propagates.
            bool constructed = false;

            try
            {
                _ParentFolder = parentFolder;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Dispose(true);
                }
            }
        }

        public override void ReleaseInternalObject(bool saveChanges, bool releaseNative)
        {
            var logon = _Logon;
            if (logon != null)
            {
                // A save is attempted only while the logon is connected.
                saveChanges = (logon.IsConnected && saveChanges); 
            }

            OutlookPropertyContainer result = _Properties;
            if (result != null)
            {
                // Update runs before ReleaseNative, so pending changes are written while the
                // native container is still available.
                if (saveChanges)
                    result.Update();

                if (releaseNative)
                    _Properties.ReleaseNative();
            }

            if (releaseNative)
            {
                _NativeObject.Release();
            }
        }

        public override IOutlookFolderInfo ParentFolder
        {
            get { return _ParentFolder; }
        }

        public override IOutlookAddressCollection Members
        {
            get { return LoadDistlist(); }
        }

        public override void CopyPropertiesTo(IOutlookAddress dest)
        {
            if (dest == null)
            {
                // Throws through the HRESULT helper when dest is null. A dest that is not an
                // OutlookAddress fails at the cast on the next line.
                NativeMethods.ThrowHResult(-2147467261);
            }

            var destAddress = (OutlookAddress)dest;

            // Only the entry id and the display name are copied into the destination.
            uint itemTag2 = OutlookAddress.EntryIdTagId;
            byte[] value2 = EntryId;
            destAddress.Properties.Init(itemTag2, value2);

            uint itemTag = OutlookAddress.DisplayNameTagId;
            string value = DisplayName;
            destAddress.Properties.Init(itemTag, value);
        }

        public override IOutlookAddress Clone()
        {
            // The clone shares the logon and parent folder and receives only what CopyPropertiesTo
            // writes.
            var outlookPersonalDistlist = new OutlookPersonalDistlist(_Logon, _ParentFolder);
            CopyPropertiesTo(outlookPersonalDistlist);

            return outlookPersonalDistlist;
        }

        /// <summary>
        /// This is the fixed value returned by the Type property.
        /// </summary>
        public static string AddressType = "MAPIPDL";

        public override OutlookAddressType RecipientType
        {
            get { return OutlookAddressType.Distlist; }
            // The setter is empty, so the value always reads as Distlist.
            set { }
        }

        public override string OriginalAddress
        {
            get { return string.Empty; }
            set { }
        }

        public override string Email
        {
            get { return string.Empty; }
            set { }
        }

        public override string Type
        {
            get { return AddressType; }
            set { }
        }

        public override byte[] EntryId
        {
            // Unlike the OutlookAddressEntry getters, this reads _Properties directly and does not
            // create it first.
            get
            {
                var iTag = OutlookAddress.EntryIdTagId;
                return _Properties.GetBinary(iTag);
            }
            set
            {
                var iTag = OutlookAddress.EntryIdTagId;
                // This writes with Set, whereas CopyPropertiesTo uses Init.
                _Properties.Set(iTag, value);
            }
        }

        public override bool IsGroup
        {
            get { return true; }
        }
    }
}
