/*
 * Fixed-size caches of open MAPI message stores and folders, where each slot is an entry that ties
 * a native handle to the info object it was opened for. A cache creates all its entries up front.
 * Attach fills an entry with a pointer, its info and a timestamp, and GetItemById later finds that
 * entry by the info's Id and refreshes the timestamp. Cache teardown, whether by Dispose, Destroy
 * or the finalizer, runs Close and then drops the entry array, while an entry disposes its own
 * handle only when disposed explicitly.
 */
using System;

namespace TordeLor.Component.Outlook.Native
{
    public partial class StoreCache : IDisposable
    {
        /// <summary>
        /// Number of slots; GetItemById scans exactly this many, so it must not exceed
        /// Items.Length.
        /// </summary>
        public int MaxItems;

        public StoreCacheEntry[] Items;

        // Methods
        public StoreCache(int maxItems)
        {
            // Every slot gets an entry object here, so a freshly built cache can read Id on any
            // slot. Zero gives an empty cache that every lookup misses, and a negative size makes
            // the array allocation throw OverflowException.
            this.Items = new StoreCacheEntry[maxItems];
            this.MaxItems = maxItems;
            int index = 0;
            if (0 < maxItems)
            {
                do
                {
                    this.Items[index] = new StoreCacheEntry();
                    index++;
                }
                while (index < this.MaxItems);
            }
        }

        /// <summary>
        /// The explicit path and the finalizer path do the same work, Close and then dropping
        /// Items; the finalizer path just goes through adapterDestructor.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Close();
                this.Items = null;
            }
            else
            {
                this.adapterDestructor();
            }
        }

        ~StoreCache()
        {
            this.Dispose(false);
        }
        
        private void adapterDestructor()
        {
            this.Close();
            this.Items = null;
        }
        
        /// <summary>
        /// Same teardown as Dispose, but finalization is not suppressed, so the finalizer will
        /// later run Close again through adapterDestructor.
        /// </summary>
        public void Destroy()
        {
            this.Close();
            this.Items = null;
        }
        
        public StoreCacheEntry GetItemById(uint id)
        {
            // Linear scan by Id over the first MaxItems slots. For example, with slot ids {5, 0,
            // 9}, asking for 9 checks slots 0 and 1, matches slot 2, restamps its Time with the
            // current time and returns it. Asking for 7 matches nothing and falls through to
            // GetEmptyItem.
            int index = 0;
            int maxItems = this.MaxItems;
            if (0 < maxItems)
            {
                StoreCacheEntry[] items = this.Items;
                do
                {
                    if (items[index].Id == id)
                    {
                        this.Items[index].Time = DateTime.Now;
                        return this.Items[index];
                    }
                    index++;
                }
                while (index < maxItems);
            }
            return this.GetEmptyItem();
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            // Teardown has already run, so cancelling finalization keeps the finalizer from
            // running Close a second time.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
    
    public partial class FolderCache : IDisposable
    {

        public int MaxItems;

        public FolderCacheEntry[] Items;

        // Methods
        public FolderCache(int maxItems)
        {
            // Same sizing rules as StoreCache: one entry per slot, an empty cache for zero, and
            // OverflowException for a negative size.
            this.Items = new FolderCacheEntry[maxItems];
            this.MaxItems = maxItems;
            int index = 0;
            if (0 < maxItems)
            {
                do
                {
                    this.Items[index] = new FolderCacheEntry();
                    index++;
                }
                while (index < this.MaxItems);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Close();
                this.Items = null;
            }
            else
            {
                this.adapterDestructor();
            }
        }

        ~FolderCache()
        {
            this.Dispose(false);
        }

        private void adapterDestructor()
        {
            this.Close();
            this.Items = null;
        }

        public void Destroy()
        {
            this.Close();
            this.Items = null;
        }
        
        /// <summary>
        /// Same scan as StoreCache.GetItemById: a hit restamps Time and returns the entry, and a
        /// miss returns GetEmptyItem.
        /// </summary>
        public FolderCacheEntry GetItemById(uint id)
        {
            int index = 0;
            int maxItems = this.MaxItems;
            if (0 < maxItems)
            {
                FolderCacheEntry[] items = this.Items;
                do
                {
                    if (items[index].Id == id)
                    {
                        this.Items[index].Time = DateTime.Now;
                        return this.Items[index];
                    }
                    index++;
                }
                while (index < maxItems);
            }
            return this.GetEmptyItem();
        }
        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
    
    public partial class StoreCacheEntry : IDisposable
    {
        /// <summary>
        /// Copied from Info.Id by Attach; this is the key that cache lookups compare.
        /// </summary>
        public uint Id;

        public IOutlookStorageInfo Info;

        /// <summary>
        /// Holds a boxed DateTime, set by Attach and refreshed by each cache lookup hit.
        /// </summary>
        public System.ValueType Time;

        /// <summary>
        /// One handle per entry, created with it and reused by every Attach; because it is
        /// readonly, Attach can never replace it.
        /// </summary>
        public readonly MsgStoreHandle Item = new MsgStoreHandle();

        /// <summary>
        /// Disposes the handle only on explicit Dispose; a call with false leaves the handle
        /// untouched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ((IDisposable)this.Item).Dispose();
            }
        }

        // Methods
        public unsafe void Attach(IMsgStore* data, IOutlookStorageInfo info)
        {
            // The handle takes the pointer first, then Time, Info and Id are set, so Id always
            // matches the info passed in this call.
            this.Item.Attach(data);
            DateTime now = DateTime.Now;
            this.Time = now;
            this.Info = info;
            this.Id = info.Id;
        }

        public void Release()
        {
            this.Clear();
        }

        public void Reset()
        {
        }
        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
    
    public partial class FolderCacheEntry : IDisposable
    {
        public uint Id;

        public IOutlookFolderInfo Info;

        public System.ValueType Time;

        /// <summary>
        /// Folder pointers go into a general NativeComObject rather than a store handle; otherwise
        /// this entry follows the same rules as StoreCacheEntry.
        /// </summary>
        public readonly NativeComObject Item = new NativeComObject();

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ((IDisposable)this.Item).Dispose();
            }
        }

        // Methods
        public unsafe void Attach(IMAPIFolder* data, IOutlookFolderInfo info)
        {
            this.Item.Attach(data);
            DateTime now = DateTime.Now;
            this.Time = now;
            this.Info = info;
            this.Id = info.Id;
        }

        public void Release()
        {
            this.Clear();
        }

        public void Reset()
        {
        }
        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
    
}
