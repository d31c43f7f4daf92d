/*
 * Keeps one item store per profile string. Stores are shared through a static map and counted:
 * GetLoader creates or reuses a store and raises its count, and Release lowers the count, dropping
 * the map entry at zero. Each store holds items by uint id, plus three indexes (entry, path and
 * record) that map 64-bit hashes to those ids. Methods that change several indexes at once take
 * the entry, path and record locks in that order and then itemLock. Hash lookups take one key lock
 * and then itemLock inside GetItemById, so all paths nest the locks in the same order.
 */
using System;
using System.Collections.Generic;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
    public partial class OutlookLoaderStorage<T> where T : OutlookStorageImpl
    {
        /// <summary>
        /// Number of hash indexes. EntryKey, PathKey and RecordKey (0 to 2) index both _Indexes and
        /// _Locks.
        /// </summary>
        private static int MaxKeys = 3;
        private static int EntryKey = 0;
        private static int PathKey = 1;
        private static int RecordKey = 2;
        
        /// <summary>
        /// rootLock is only handed out through RootLock. itemLock guards _items.
        /// </summary>
        private object rootLock = new object();
        private object itemLock = new object();

        /// <summary>
        /// Static, so there is one per closed generic type. It guards _loaders, which is likewise
        /// shared by every store of the same T.
        /// </summary>
        private static Object _loadersLock = new Object();

        private string _profile = null;
        private int _referenceCount = 0;

        /// <summary>
        /// The counter is incremented before use, so the first id handed out is 2. UInt32.MaxValue
        /// serves as the invalid-id marker.
        /// </summary>
        private int _nextItemId = 1;

        private Object[] _Locks = new Object[MaxKeys];
        private Dictionary<UInt32, T> _items = new Dictionary<UInt32, T>();
        private Dictionary<UInt64, UInt32>[] _Indexes = new Dictionary<UInt64, UInt32>[MaxKeys];
        private static Dictionary<String, OutlookLoaderStorage<T>> _loaders = new Dictionary<String, OutlookLoaderStorage<T>>();

        /// <summary>
        /// Returns the live dictionary, not a copy, and reading through it takes no lock.
        /// </summary>
        internal Dictionary<UInt32, T> Items
        {
            get
            {
                return _items;
            }
        }

        internal bool IsEmpty
        {
            get
            {
                return _items.Count == 0;
            }
        }

        internal object RootLock
        {
            get
            {
                return rootLock;
            }
        }

        /// <summary>
        /// Each call raises the store's reference count by one, whether the store is new or reused,
        /// and is meant to be matched by one Release. A null profile makes TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        internal static OutlookLoaderStorage<T> GetLoader(String profile)
        {
            lock (_loadersLock)
            {
                OutlookLoaderStorage<T> res = null;
                _loaders.TryGetValue(profile, out res);
                if (res == null)
                {
                    res = new OutlookLoaderStorage<T>();
                    res._profile = profile;
                    _loaders[profile] = res;
                }
                System.Threading.Interlocked.Increment(ref res._referenceCount);
                return res;
            }
        }

        /// <summary>
        /// Builds one lock and one empty dictionary for each index key, replacing the field
        /// initializers.
        /// </summary>
        internal OutlookLoaderStorage()
        {
            _referenceCount = 0;
            _nextItemId = 1;
            _items = new Dictionary<uint, T>();
            _Indexes = new Dictionary<UInt64, UInt32>[MaxKeys];
            
            _Locks = new object[MaxKeys];
            for (int key = 0; key < MaxKeys; key++)
            {
                _Locks[key] = new Object();
                _Indexes[key] = new Dictionary<UInt64, UInt32>();
            }

            rootLock = new Object();
            itemLock = new Object();
        }

        /// <summary>
        /// UInt32.MaxValue is rejected with an exception. For any other id that is not stored, the
        /// optional log line is written and the indexer then throws KeyNotFoundException.
        /// </summary>
        internal T GetItemById(uint id)
        {
            if (id == UInt32.MaxValue)
            {
                if (DebugWriter.Level == LoggingLevel.Nightmare)
                {
                    DebugWriter.Write("Loader Store (get by id): invalid item id");
                }
                throw new Exception("Invalid data loader item Id");
            }
            lock (itemLock)
            {
                if ((DebugWriter.Level == LoggingLevel.Nightmare) && !_items.ContainsKey(id)) DebugWriter.Write("Loader Store (get by id): failed get item[{0}]", id);
                return _items[id];
            }
        }


        /// <summary>
        /// Returns null when the hash is not indexed. If the index points at an id that is missing
        /// from _items, GetItemById throws instead. A key outside 0 to 2 fails on the array access.
        /// </summary>
        internal T GetItemByHash(int key, UInt64 hash)
        {
            lock (_Locks[key])
            {
                UInt32 id = UInt32.MaxValue;
                if (!_Indexes[key].TryGetValue(hash, out id))
                {
                    return null;
                }
                return GetItemById(id);
            }
        }
        
        /// <summary>
        /// Overwrites any existing mapping, so each hash points to one id and the latest write
        /// wins. Several hashes may point to the same id.
        /// </summary>
        internal void UpdateHash(int key, T item, UInt64 hash)
        {
            lock (_Locks[key])
            {
                _Indexes[key][hash] = item.Id;
            }
        }

        internal void UpdateHashById(int key, uint id, UInt64 hash)
        {
            lock (_Locks[key])
            {
                _Indexes[key][hash] = id;
            }
        }

        /// <summary>
        /// Hashes the raw bytes with Crc64.Compute, so callers holding a precomputed hash can use
        /// GetItemByEntryHash instead.
        /// </summary>
        internal T GetItemByEntry(byte[] entryId)
        {
            return GetItemByHash(EntryKey, Crc64.Compute(entryId));
        }

        internal T GetItemByEntryHash(UInt64 hash)
        {
            return GetItemByHash(EntryKey, hash);
        }

        internal void UpdateEntryHash(T item, UInt64 hash)
        {
            UpdateHash(EntryKey, item, hash);
        }

        internal void UpdateEntryHashById(uint id, UInt64 hash)
        {
            UpdateHashById(EntryKey, id, hash);
        }

        internal T GetItemByPathHash(UInt64 hash)
        {
            return GetItemByHash(PathKey, hash);
        }

        internal void UpdatePathHash(T item, UInt64 hash)
        {
            UpdateHash(PathKey, item, hash);
        }

        internal void UpdatePathHashById(uint id, UInt64 hash)
        {
            UpdateHashById(PathKey, id, hash);
        }

        /// <summary>
        /// Hashes the same way as GetItemByEntry but searches the record index.
        /// </summary>
        internal T GetItemByRecord(byte[] entryId)
        {
            return GetItemByHash(RecordKey, Crc64.Compute(entryId));
        }

        internal T GetItemByRecordHash(UInt64 hash)
        {
            return GetItemByHash(RecordKey, hash);
        }

        internal void UpdateRecordHash(T item, UInt64 hash)
        {
            UpdateHash(RecordKey, item, hash);
        }

        internal void UpdateRecordHashById(uint id, UInt64 hash)
        {
            UpdateHashById(RecordKey, id, hash);
        }

        /// <summary>
        /// A zero hash means "none" and is skipped, and a second hash equal to the first is written
        /// only once. For example, longHash = shortHash = 5 adds one entry-index key, 5. The record
        /// index is not filled here; it is set only through UpdateRecordHash or
        /// UpdateRecordHashById.
        /// </summary>
        internal UInt32 Add(T item, UInt64 longHash, UInt64 shortHash, UInt64 pathHash1, UInt64 pathHash2)
        {
            lock (_Locks[EntryKey])
            {
                lock (_Locks[PathKey])
                {
                    lock (_Locks[RecordKey])
                    {
                        lock (itemLock)
                        {
                            // On a new store the first Add returns 2, because the counter starts
                            // at 1.
                            var id = (uint)System.Threading.Interlocked.Increment(ref _nextItemId);
                            item.Id = id;
                            if ((DebugWriter.Level == LoggingLevel.Nightmare) && _items.ContainsKey(id)) DebugWriter.Write("Loader Store (add item): already in dictionary[{0}]", id);
                            _items[id] = item;
                            if (longHash != 0) _Indexes[EntryKey][longHash] = id;
                            if (shortHash != 0 && shortHash != longHash) _Indexes[EntryKey][shortHash] = id;
                            if (pathHash1 != 0) _Indexes[PathKey][pathHash1] = id;
                            if (pathHash2 != 0 && pathHash2 != pathHash1) _Indexes[PathKey][pathHash2] = id;
                            return id;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the same lock sequence as Add. It passes each of the three indexes to
        /// RemoveItemIndex with the item's id, then removes the item itself. Dictionary.Remove on
        /// an absent id returns false without throwing.
        /// </summary>
        internal void RemoveItem(T item)
        {
            lock (_Locks[EntryKey])
            {
                lock (_Locks[PathKey])
                {
                    lock (_Locks[RecordKey])
                    {
                        lock (itemLock)
                        {
                            for (int key = 0; key < MaxKeys; key++)
                            {
                                RemoveItemIndex(item.Id, _Indexes[key]);
                            }
                            if ((DebugWriter.Level == LoggingLevel.Nightmare) && !_items.ContainsKey(item.Id)) DebugWriter.Write("Loader Store (remove item): item not found[{0}]", item.Id);
                            _items.Remove(item.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empties the items and all indexes but leaves _nextItemId alone, so later ids keep rising
        /// and are not reused.
        /// </summary>
        internal void Clear()
        {
            lock (_Locks[EntryKey])
            {
                lock (_Locks[PathKey])
                {
                    lock (_Locks[RecordKey])
                    {
                        lock (itemLock)
                        {
                            _items.Clear();
                            for (int key = 0; key < MaxKeys; key++)
                            {
                                _Indexes[key].Clear();
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// At zero or below, the profile's entry leaves the static map, but this store's items are
        /// not cleared here. A later GetLoader for the same profile builds a fresh store.
        /// </summary>
        internal int Release()
        {
            int newValue = System.Threading.Interlocked.Decrement(ref _referenceCount);
            if (newValue <= 0)
            {
                lock (_loadersLock)
                {
                    _loaders.Remove(_profile);
                }
            }
            return newValue;
        }

        /// <summary>
        /// Advances the same counter that Add uses, so ids taken here are never given to added
        /// items.
        /// </summary>
        private UInt32 GetNextID()
        {
            return (uint)System.Threading.Interlocked.Increment(ref _nextItemId);
        }
    }
}
