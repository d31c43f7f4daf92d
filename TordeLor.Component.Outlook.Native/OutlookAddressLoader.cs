/*
 * Resolves and caches address book entries and keeps distribution group member lists. A lookup
 * string is routed to directory-name, SMTP or alias resolution by its shape, and contact email
 * slots become address objects through CreateObject. Group members are cached in a dictionary
 * keyed by each group's entry hash: UpdateAddressGroup adds to a group's collection and
 * UpdateMembers pushes the cached collection back into the group. Teardown runs through Destroy,
 * reached from both Dispose and the finalizer, which also clears the folder loader and logon
 * references.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TordeLor.Engine;

namespace TordeLor.Component.Outlook.Native
{
    using TordeLor.Component.Outlook;

    public partial class OutlookAddressLoader : IOutlookAddressLoader, IDisposable
    {
        /// <summary>
        /// HRESULT raised through NativeMethods.ThrowHResult whenever a required argument is null.
        /// </summary>
        private const int E_POINTER = unchecked((int)0x80004003);

        public static char[] splitSeparator;
        internal OutlookFolderLoader _FolderLoader;
        private OutlookLogon _Logon;
        private byte[] _GlobalEntryID;
        private List<IOutlookAddress> _Items;
        /// <summary>
        /// Member collections per group, keyed by the group's EntryHash; UpdateMembers returns
        /// false for any group with no entry here.
        /// </summary>
        private Dictionary<ulong, IOutlookAddressCollection> _AddressGroups;
        private List<OutlookAddressEntry> _GlobalList;

        static OutlookAddressLoader()
        {
            splitSeparator = new char[] { ',', ' ' };
        }

        public OutlookAddressLoader(OutlookLogon logon)
        {
            this._Logon = logon;
            this._Items = new List<IOutlookAddress>();
            this._AddressGroups = new Dictionary<ulong, IOutlookAddressCollection>();
        }

        ~OutlookAddressLoader()
        {
            this.Dispose(false);
        }

        public virtual IOutlookAddress AddItem(IOutlookAddress item, bool createNative)
        {
            if (item == null)
            {
                NativeMethods.ThrowHResult(E_POINTER);
            }
            this._Items.Add(item);
            return item;
        }

        public virtual void Destroy()
        {
            this.Close(true, true);
            this._FolderLoader = null;
        }

        /// <summary>
        /// Returns null when the first value's property type, the low 16 bits of its tag, is 10;
        /// otherwise a new entry has its properties initialised from pval.
        /// </summary>
        private unsafe OutlookAddressEntry CreateAddressEntry(_SPropValue* pval)
        {
            if ((pval->ulPropTag & 0xffff) != 10)
            {
                OutlookAddressEntry entry = new OutlookAddressEntry();
                entry.Properties.Init(pval, 7);
                return entry;
            }
            return null;
        }

        public virtual IOutlookObject CreateObject(IOutlookItem parent, OutlookItemObjectType type)
        {
            if (parent == null)
            {
                throw new ArgumentException("parent");
            }
            // Only the three contact email slots are supported, mapped to the values 0, 5 and 10
            // for CreateContactAddress; every other type throws NotImplementedException.
            switch (type)
            {
                case OutlookItemObjectType.ContactEmail1:
                    return this.CreateContactAddress(parent, 0);

                case OutlookItemObjectType.ContactEmail2:
                    return this.CreateContactAddress(parent, 5);

                case OutlookItemObjectType.ContactEmail3:
                    return this.CreateContactAddress(parent, 10);
            }
            throw new NotImplementedException("CreateObject not supported for type:" + type.ToString());
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Destroy();
                this._Logon = null;
            }
            else
            {
                this.Destroy();
                this._Logon = null;
            }
        }

        /// <summary>
        /// Chooses the lookup by shape, in this order: a leading slash means a directory name, then
        /// any '@' means SMTP, otherwise an alias, so '/x@y' goes to the directory-name lookup.
        /// Null or empty input returns null without any lookup.
        /// </summary>
        public virtual IOutlookAddressEntry GetAddressEntry(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return null;
            }
            if (address.StartsWith("/"))
            {
                return this.GetAddressEntryByDN(address);
            }
            if (address.Contains("@"))
            {
                return this.GetAddressEntryBySMTP(address);
            }
            return this.GetAddressEntryByAlias(address);
        }

        public virtual bool UpdateAddressGroup(IOutlookAddress group, IOutlookAddress address)
        {
            if (group == null)
            {
                NativeMethods.ThrowHResult(E_POINTER);
            }
            if (address == null)
            {
                NativeMethods.ThrowHResult(E_POINTER);
            }
            IOutlookAddressCollection collection = this.GetAddressMembers(group);
            return this.UpdateAddressCollection(collection, address);
        }

        /// <summary>
        /// Adds the address only when it has a non-empty email key not already present in the
        /// collection, then marks the collection dirty; duplicates, keyless addresses and a null
        /// collection all return false.
        /// </summary>
        private bool UpdateAddressCollection(IOutlookAddressCollection collection, IOutlookAddress address)
        {
            if (collection != null)
            {
                string emailKey = OutlookAddressCollection.GetEmailKey(address);
                if (!string.IsNullOrEmpty(emailKey) && (collection.SearchItemByEmail(emailKey) == null))
                {
                    collection.Add(address);
                    collection.IsDirty = true;
                    return true;
                }
            }
            return false;
        }

        public virtual bool UpdateMembers(IOutlookAddress group)
        {
            IOutlookAddressCollection addresss;
            if (group == null)
            {
                NativeMethods.ThrowHResult(E_POINTER);
            }
            // Without a cached collection for this EntryHash the group is left untouched and false
            // is returned.
            if (this._AddressGroups.TryGetValue(group.EntryHash, out addresss))
            {
                return group.UpdateMembers(addresss);
            }
            return false;
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Stops the finalizer from running Destroy a second time after an explicit dispose.
            GC.SuppressFinalize(this);
        }

        public virtual IOutlookLogon Logon
        {
            get
            {
                return this._Logon;
            }
        }
    }
}
