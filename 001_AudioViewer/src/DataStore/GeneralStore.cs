using System;
using System.IO;

namespace DataStore
{
    /// <summary>
    /// Very generic data store, storage can be file based, in process etc.
    /// IStorage provides the general contract.
    /// Whilst we would normally put "using" and "dispose" constructs into the class, subtitutes for
    /// the store objects can create problems, since the objects themselves are "gone" but the resources
    /// remain. The data class is really just an accessor into a where the data resides. It can be active 
    /// for some time but there should only be one in existence to prevent resource conflicts.
    /// </summary>
    internal class GeneralStore<T> : IDisposable
    {
        private T[] cache;

        public bool ReadCacheEnabled { get; set; } = true;

        public bool WriteCacheEnabled { get; set; } = true;

        /// <summary>
        /// Counted in elements, not bytes. Storage clamps each window to the elements that remain.
        /// </summary>
        public int CacheSize { get; set; } = 64 * 1024 * 1024;

        private bool cacheWritten;        

        private IStorage<T> storage;

        public Stream GetReadStream()
        {
            return storage.GetReadStream();
        }

        public Stream GetWriteStream()
        {
            return storage.GetWriteStream();
        }

        public GeneralStore(IStorage<T> storage)
        {
            this.storage = storage;
        }

        /// <summary>
        /// -1 for both bounds marks an empty window, since no index satisfies IsInCache.
        /// </summary>
        private long cacheStart = -1;
        private long cacheStop = -1;
        private object locker = new object();

        protected bool IsInCache(long index)
        {
            return index >= cacheStart && index < cacheStop;
        }


        protected T GetFromCache(long index)
        {
            // Returns default(T) instead of throwing when the index lies outside the loaded
            // window.
            try {return cache[index - cacheStart];}
            catch { return default(T);} 
        }

        protected void ResetCache()
        {
            cacheStart = -1;
            cacheStop = -1;
        }

        public void FlushCache()
        {
            if (cacheWritten)
            {
                // Writes the whole window back, not just the changed elements.
                storage.WriteToStorage(cache, cacheStart);
                cacheWritten = false;
            }
        }

        public virtual void InitReadCache(long start, int size)
        {
            lock (locker)
            {
                // Pending edits in the old window are written before it is replaced, or they would
                // be lost.
                FlushCache();
                cache = storage.ReadFromStorage(start, size);
                cacheStart = start;
                cacheStop = start + cache.Length;
                ReadCacheEnabled = true;
                WriteCacheEnabled = true;
            }
        }

        public T this[long index]
        {
            get
            {
                if (ReadCacheEnabled)
                {
                    if (index < cacheStart || index >= cacheStop)
                        InitReadCache(index, CacheSize);
                    return cache[index - cacheStart];
                }
                else
                    return storage.ReadFromStorage(index,1)[0];          
            }

            set
            {
                if (WriteCacheEnabled)
                {
                    if (index < cacheStart || index >= cacheStop)
                        InitReadCache(index, CacheSize);
                    cache[index - cacheStart] = value;
                    // The value reaches storage only on FlushCache or on the next window change.
                    cacheWritten = true;
                    return; 
                }
                else
                {
                    T[] data = { value};                  
                    // Pending edits in the window go first, or the reset below would lose them.
                    FlushCache();
                    storage.WriteToStorage(data, index);
                    // Drops the window so the next read does not return the value it held before
                    // this write.
                    ResetCache();
                }     
            }
        }

        public virtual void WriteRange(T[] data,long pos)
        {
            lock(locker)
            {
                // Pending edits in the window are written first, so the reset below loses none.
                FlushCache();
                storage.WriteToStorage(data, pos);
                // After a direct write the window no longer matches storage, so the next access
                // reloads it.
                ResetCache();
            }
        }

        public virtual T[] GetRange(long pos, int length)
        {
            lock (locker)
            {
                // Served from the window only when both ends lie inside it; otherwise read
                // straight from storage, once the window's pending edits are written there.
                if (IsInCache(pos) && IsInCache(pos + length))
                {
                    T[] data = new T[length];
                    Array.Copy(cache, pos - cacheStart, data, 0, length);
                    return data;
                }

                FlushCache();
                return storage.ReadFromStorage(pos, length);
            }
        }

        public virtual long Count
        {
            get
            {
                lock(locker)
                    return storage.Count;
            }
        }

        public virtual void Dispose()
        {
            // The store owns its storage. Disposing it deletes the disk file or releases the
            // array.
            storage.Dispose();
        }
    }
}
