/*
 * Keeps an ordered list of addresses with two lookup indexes, one by name and one by email. Each
 * index maps a key to the list of matching addresses and is built from the whole list the first
 * time it is searched. After an index exists, Add, Insert, Remove, RemoveAt, the indexer setter
 * and Clear keep it in step with the list. Save writes the members back through a personal
 * distribution list when the collection is dirty and has a parent entry id. ReleaseInternalObject
 * passes the release on to every address.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
    public partial class OutlookAddressCollection : IOutlookAddressCollection
    {
        private ValueType _LastModified;
        private uint _LastContentsCount;
        private bool _IsLoaded;
        private bool _IsDirty;
        private AddressCollectionType _Type;
        private IDictionary _CustomData;
        private IOutlookLogon _Logon;
        private byte[] _ParentEntryId;
        private ulong _ParentEntryHash;
        private ValueType _LastModificationTime;
        private List<IOutlookAddress> _Items;
        /// <summary>
        /// Both indexes stay null until their first search. While null, list changes skip them, and
        /// they are later built from the current list.
        /// </summary>
        private Dictionary<string, List<IOutlookAddress>> _NameItems;
        private Dictionary<string, List<IOutlookAddress>> _EmailItems;

        public OutlookAddressCollection(IOutlookLogon logon)
        {
            _Logon = logon;
            _Items = new List<IOutlookAddress>();
        }

        public virtual IOutlookAddress this[int index]
        {
            get { return _Items[index]; }
            // If the new reference equals the old one, nothing changes. Otherwise the old address
            // is taken out of the indexes before it is replaced and the new one is added, so
            // neither index keeps a stale entry.
            set
            {
                var oldAddress = _Items[index];
                if (oldAddress != value)
                {
                    RemoveFromDictionary(oldAddress);
                    _Items[index] = value;
                    AddToDictionary(value);
                }
            }
        }

        public virtual int Count
        {
            get { return _Items.Count; }
        }

        public virtual bool IsReadOnly
        {
            get { return false; }
        }

        public virtual void CopyTo(IOutlookAddress[] array, int arrayIndex)
        {
            _Items.CopyTo(array, arrayIndex);
        }

        public virtual int IndexOf(IOutlookAddress item)
        {
            return _Items.IndexOf(item);
        }

        public virtual void Insert(int index, IOutlookAddress item)
        {
            _Items.Insert(index, item);
            AddToDictionary(item);
        }

        public virtual void RemoveAt(int index)
        {
            // The address is read before removal so it can then be removed from the indexes.
            IOutlookAddress removedAddress = _Items[index];
            _Items.RemoveAt(index);
            this.RemoveFromDictionary(removedAddress);
        }

        public virtual void Add(IOutlookAddress item)
        {
            _Items.Add(item);
            AddToDictionary(item);
        }

        public virtual void Clear()
        {
            // The indexes are emptied rather than set to null. They therefore stay active, and
            // later additions are indexed straight away.
            _Items.Clear();

            if (_NameItems != null)
                _NameItems.Clear();

            if (this._EmailItems != null)
                this._EmailItems.Clear();
        }

        public virtual bool Contains(IOutlookAddress item)
        {
            return this._Items.Contains(item);
        }

        public virtual bool Remove(IOutlookAddress item)
        {
            // Indexes are updated only when the item was actually found in the list.
            bool removed = this._Items.Remove(item);
            if (removed)
                RemoveFromDictionary(item);

            return removed;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator comes from GetEnumerator2. Both enumerators walk _Items
            // directly.
            return GetEnumerator2();
        }

        public virtual IEnumerator GetEnumerator2()
        {
            return _Items.GetEnumerator();
        }

        public virtual IEnumerator<IOutlookAddress> GetEnumerator()
        {
            return _Items.GetEnumerator();
        }

        public virtual byte[] ParentEntryId
        {
            get { return _ParentEntryId; }
            set
            {
                // The incoming id is passed through Utils.CloneEntryID, and the cached hash is
                // reset so ParentEntryHash recomputes it.
                _ParentEntryId = Utils.CloneEntryID(value);
                _ParentEntryHash = 0UL;
            }
        }

        public virtual ulong ParentEntryHash
        {
            get
            {
                // 0 marks the hash as not computed, so it is computed on the first read after each
                // set of ParentEntryId.
                if (_ParentEntryHash == 0UL)
                    _ParentEntryHash = Crc64.Compute(_ParentEntryId);

                return _ParentEntryHash;
            }
        }

        public virtual ValueType LastModificationTime
        {
            // The value is stored in _LastModified. The _LastModificationTime field is never read
            // or written.
            get { return _LastModified; }
            set { _LastModified = value; }
        }

        public virtual uint LastContentsCount
        {
            get { return _LastContentsCount; }
            set { _LastContentsCount = value; }
        }

        public virtual bool IsLoaded
        {
            get { return _IsLoaded; }
            set { _IsLoaded = value; }
        }

        public virtual bool IsDirty
        {
            get { return _IsDirty; }
            set { _IsDirty = value; }
        }

        public virtual AddressCollectionType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public virtual IDictionary CustomData
        {
            get { return _CustomData; }
            set { _CustomData = value; }
        }

        /// <summary>
        /// Busca un item por nombre
        /// </summary>
        public virtual IOutlookAddress SearchItemByName(string name)
        {
            var list = SearchItemsByName(name);
            if (list != null && list.Count > 0)
                return list[0];
            else
                return null;
        }

        /// <summary>
        /// Busca items por nombre
        /// </summary>
        public virtual List<IOutlookAddress> SearchItemsByName(string name)
        {
            // This returns null for a null or empty name. For any other name it returns a list,
            // which may be empty.
            if (!string.IsNullOrEmpty(name))
            {
                if (_NameItems == null)
                {
                    _NameItems = new Dictionary<string, List<IOutlookAddress>>();

                    // The index groups addresses by GetNameKey. Addresses whose key is null or
                    // empty are left out of the index.
                    for (int num = 0; num < _Items.Count; num++)
                    {
                        var address = _Items[num];
                        var key = GetNameKey(address);
                        
                        if (!string.IsNullOrEmpty(key))
                        {
                            List<IOutlookAddress> list = null;

                            if (!_NameItems.TryGetValue(key, out list))
                            {
                                list = new List<IOutlookAddress>();
                                _NameItems[key] = list;
                            }
                            list.Add(address);
                        }
                    }
                }

                // The lookup key is the lowercased input. For example, "Ana" is looked up as "ana"
                // and matches only addresses whose GetNameKey is exactly "ana".
                var key2 = name.ToLower();
                var result = _NameItems;

                List<IOutlookAddress> list2 = null;
                // A miss stores a new empty list under the key. The returned list is the live list
                // held in the index, so AddToDictionary and RemoveFromDictionary edit the index
                // through it.
                if (!result.TryGetValue(key2, out list2))
                {
                    list2 = new List<IOutlookAddress>();
                    result[key2] = list2;
                }
                return list2;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Busca un item por email
        /// </summary>
        public virtual IOutlookAddress SearchItemByEmail(string email)
        {
            var list = SearchItemsByEmail(email);
            if (list != null && list.Count > 0)
                return list[0];
            else
                return null;
        }

        /// <summary>
        /// Busca items por email
        /// </summary>
        public virtual List<IOutlookAddress> SearchItemsByEmail(string email)
        {
            // Same as SearchItemsByName but keyed by GetEmailKey. Null or empty input returns
            // null, and a miss adds and returns an empty live list.
            if (!string.IsNullOrEmpty(email))
            {
                if (_EmailItems == null)
                {
                    _EmailItems = new Dictionary<string, List<IOutlookAddress>>();

                    for (int num = 0; num < _Items.Count; num++)
                    {
                        var address = _Items[num];
                        var key = GetEmailKey(address);

                        if (!string.IsNullOrEmpty(key))
                        {
                            List<IOutlookAddress> list = null;
                            if (!_EmailItems.TryGetValue(key, out list))
                            {
                                list = new List<IOutlookAddress>();
                                _EmailItems[key] = list;
                            }
                            list.Add(address);
                        }
                    }

                }

                var key2 = email.ToLower();
                var result = _EmailItems;

                List<IOutlookAddress> list2 = null;
                if (!result.TryGetValue(key2, out list2))
                {
                    list2 = new List<IOutlookAddress>();
                    result[key2] = list2;
                }

                return list2;
            }
            else
            {
                return null;
            }
        }

        public virtual void Sort()
        {
            // This sorts by DisplayName, ignoring case. The indexes hold references rather than
            // positions, so reordering does not affect them.
            _Items.Sort(CompareAddress);
        }

        public virtual void Save()
        {
            // Nothing happens without a logon, pending changes and a parent entry id.
            if (_Logon != null && IsDirty && ParentEntryId != null)
            {
                // This is a flag test: it succeeds whenever the PersonalGroup bit is set in Type,
                // even if other bits are also set.
                if ((Type & AddressCollectionType.PersonalGroup) == AddressCollectionType.PersonalGroup)
                {
                    // A distribution list object is bound to the parent entry id, and this
                    // collection is handed to UpdateMembers.
                    var personalDistlist = new OutlookPersonalDistlist(_Logon, null);
                    byte[] entryId = ParentEntryId;
                    personalDistlist.Properties.Init(personalDistlist.EntryIdTag, entryId);
                    personalDistlist.UpdateMembers(this);
                }

                // The collection is marked clean even when Type lacks PersonalGroup and nothing
                // was written.
                IsDirty = false;
            }
        }

        public virtual void ReleaseInternalObject(bool saveChanges, bool releaseNative)
        {
            var logon = _Logon;
            if (logon != null)
            {
                // Changes are saved only if the logon is connected. Without a logon, the caller's
                // saveChanges is passed through unchanged.
                saveChanges = (logon.IsConnected && saveChanges);
            }

            var list = this._Items;
            if (list != null)
            {
                foreach (IOutlookAddress address in this._Items)
                {
                    address.ReleaseInternalObject(saveChanges, releaseNative);
                }
            }
        }

        private void AddToDictionary(IOutlookAddress item)
        {
            // Only indexes that already exist are updated. Going through SearchItemsByName
            // lowercases the key and creates its list if needed. An item whose key is null or
            // empty gets a null list and is not indexed.
            if (_NameItems != null)
            {
                var nameList = SearchItemsByName(GetNameKey(item));
                if (nameList != null)
                    nameList.Add(item);
            }

            if (_EmailItems != null)
            {
                var emailList = SearchItemsByEmail(GetEmailKey(item));
                if (emailList != null)
                    emailList.Add(item);
            }
        }

        private void RemoveFromDictionary(IOutlookAddress item)
        {
            // This mirrors AddToDictionary. A key that was not in the index yet gets an empty list
            // stored under it before the remove finds nothing.
            if (_NameItems != null)
            {
                var nameList = SearchItemsByName(GetNameKey(item));
                if (nameList != null)
                    nameList.Remove(item);
            }

            if (_EmailItems != null)
            {
                var emailList = SearchItemsByEmail(GetEmailKey(item));
                if (emailList != null)
                    emailList.Remove(item);
            }
        }

        private List<IOutlookAddress> GetList(Dictionary<string, List<IOutlookAddress>> items, string key)
        {
            List<IOutlookAddress> list = null;
            if (!items.TryGetValue(key, out list))
            {
                list = new List<IOutlookAddress>();
                items[key] = list;
            }
            return list;
        }

        private static int CompareAddress(IOutlookAddress x, IOutlookAddress y)
        {
            // This is a case-insensitive comparison. A null DisplayName sorts before any non-null
            // one.
            return string.Compare(x.DisplayName, y.DisplayName, true);
        }
    }
}
