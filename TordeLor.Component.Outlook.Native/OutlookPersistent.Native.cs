/*
 * The rest of the caches of opened native stores and folders: a fixed number of entries, each
 * holding one opened interface. A miss hands out a free entry, or else the one used longest ago,
 * released first; Close releases every entry.
 */
using System;

namespace TordeLor.Component.Outlook.Native
{
    public partial class StoreCache
    {
        public void Close()
        {
            StoreCacheEntry[] items = this.Items;
            if (items != null)
            {
                foreach (StoreCacheEntry item in items)
                {
                    item.Clear();
                }
            }
        }

        public StoreCacheEntry GetEmptyItem()
        {
            StoreCacheEntry oldest = null;
            foreach (StoreCacheEntry item in this.Items)
            {
                if (item.Info == null)
                {
                    return item;
                }
                if (oldest == null || (DateTime)item.Time < (DateTime)oldest.Time)
                {
                    oldest = item;
                }
            }
            oldest.Clear();
            return oldest;
        }
    }

    public partial class FolderCache
    {
        public void Close()
        {
            FolderCacheEntry[] items = this.Items;
            if (items != null)
            {
                foreach (FolderCacheEntry item in items)
                {
                    item.Clear();
                }
            }
        }

        public FolderCacheEntry GetEmptyItem()
        {
            FolderCacheEntry oldest = null;
            foreach (FolderCacheEntry item in this.Items)
            {
                if (item.Info == null)
                {
                    return item;
                }
                if (oldest == null || (DateTime)item.Time < (DateTime)oldest.Time)
                {
                    oldest = item;
                }
            }
            oldest.Clear();
            return oldest;
        }
    }

    public partial class StoreCacheEntry
    {
        public StoreCacheEntry()
        {
            this.Id = uint.MaxValue;
        }

        public void Clear()
        {
            this.Item.Release();
            this.Info = null;
            this.Id = uint.MaxValue;
            this.Time = null;
        }
    }

    public partial class FolderCacheEntry
    {
        public FolderCacheEntry()
        {
            this.Id = uint.MaxValue;
        }

        public void Clear()
        {
            this.Item.Release();
            this.Info = null;
            this.Id = uint.MaxValue;
            this.Time = null;
        }
    }
}
