/*
 * Wraps a contact item that can also present itself as a personal distribution list. The Group
 * property builds that list over the contact's own native MAPI object and seeds its entry ID and
 * display name. ReleaseInternalObject releases the list before the contact, so both views of the
 * shared object are let go together.
 */
namespace TordeLor.Component.Outlook.Native
{
    using System.Windows.Forms;
    using TordeLor.Component.Outlook;

    public partial class OutlookContact : OutlookItem, IOutlookContact
    {
        private const uint PR_SUBJECT_W = 0x0037001F;
        private const uint PR_ENTRYID = 0x0FFF0102;
        private const uint PR_DISPLAY_NAME_W = 0x3001001F;

        private bool _IsGroup;
        private OutlookPersonalDistlist _Group;

        public OutlookContact()
        {
        }

        public OutlookContact(IOutlookLogon logon, IOutlookItemInfo info) : base(logon, info)
        {
        }

        internal void ClearData()
        {
            this._IsGroup = false;
            base.ClearItemObjectData();
        }

        public override void ReleaseInternalObject(bool saveChanges, bool releaseNative)
        {
            OutlookPersonalDistlist group;
            IOutlookLogon logon = this._Logon;
            // With a logon present but disconnected, changes are discarded; with no logon the
            // caller's choice stands.
            saveChanges = (logon == null) || logon.IsConnected ? saveChanges : false;
            if ((group = this._Group) != null)
            {
                group.ReleaseInternalObject(saveChanges, releaseNative);
            }
            base.ReleaseInternalObject(saveChanges, releaseNative);
        }

        public virtual unsafe IOutlookAddress Group
        {
            get
            {
                if (this._Group != null)
                {
                    return this._Group;
                }
                // Ensures the native object exists before its interface pointer is shared with the
                // list.
                base.CreateNative();
                this._Group = new OutlookPersonalDistlist(this._Logon, base.ParentFolder);
                this._Group._NativeObject.Attach((IMAPIProp*) this._NativeObject.interface_ptr);
                string groupName = null;
                if (NativeMethods.GetStringProperty((IMAPIProp*) this._NativeObject.interface_ptr, PR_SUBJECT_W, ref groupName) == -2147024882)
                {
                    NativeMethods.SetStringProperty((IMAPIProp*) this._NativeObject.interface_ptr, PR_SUBJECT_W, ref groupName);
                }
                // The list takes the contact's entry ID, and the subject read above becomes its
                // display name.
                byte[] entryId = base.EntryId;
                this._Group.Properties.Init(PR_ENTRYID, entryId);
                this._Group.Properties.Init(PR_DISPLAY_NAME_W, groupName);
                return this._Group;
            }
        }
    }
}
