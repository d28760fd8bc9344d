/*
 * Keeps the browser cache entries for one WipeDevice and starts the tasks that load and erase
 * them. CacheManager creates a single SafariCacheList in its constructor and exposes it through
 * both the interface property and a typed public property. Load and Eraser each create a task
 * bound to this manager, start it, and return it. SafariCacheList builds CacheInfo items that hold
 * the same manager, and each CacheInfo keeps its values in a BaseCacheRecord.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.DataEraser.PrivateData.Safari;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    class CacheManager : IBrowserCacheManager, IEraserSync
    {
        /// <summary>
        /// Exposed through Owner so the tasks created here can reach the device.
        /// </summary>
        private WipeDevice owner;


        private SafariCacheList cachelist;

        #region ctor/dtor
        public CacheManager(WipeDevice owner)
        {
            this.owner = owner;
            // The list lives as long as the manager; Dispose only empties it.
            cachelist = new SafariCacheList(this);
        }

        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
            cachelist.Clear();
        }


        #endregion

        #region IBrowserCacheManager 成员

        public IAsyncTask Load(SyncCompletedHandler completed, object userstate)
        {
            // The task is already started when it is returned; the outcome arrives through the
            // completed handler.
            LoadCacheTask loadtask = new LoadCacheTask(this, completed, userstate);
            loadtask.Start();
            return loadtask;
        }

        public IAsyncTask Eraser(ICollection deleteList, SyncCompletedHandler completed, object userstate)
        {
            // deleteList is handed to the task unchanged; the task is started before it is
            // returned.
            DeleteCacheTask deleteTask = new DeleteCacheTask(this, deleteList, completed, userstate);

            deleteTask.Start();
            return deleteTask;
        }


        /// <summary>
        /// The explicit interface property and the public BrowserCacheList return the same
        /// instance, typed differently.
        /// </summary>
        IBrowserCacheList IBrowserCacheManager.BrowserCacheList
        {
            get
            {
                return cachelist;
            }
        }

        #endregion

        #region property

        public SafariCacheList BrowserCacheList
        {
            get
            {
                return cachelist;
            }
        }

        public WipeDevice Owner
        {
            get
            {
                return this.owner;
            }
        }

        #endregion

    }
	
	class SafariCacheList : DataItemList<CacheInfo, IBrowserCache>, IBrowserCacheList
	{
		/// <summary>
		/// Passed to every CacheInfo this list creates.
		/// </summary>
		private CacheManager owner;

        public SafariCacheList(CacheManager owner)
        {
            this.owner = owner;
        }

        #region IBrowserCacheList 成员

        IBrowserCache IBrowserCacheList.Add(string name, string path, long size)
        {
            return this.Add(name, path, size);
        }

        /// <summary>
        /// Duplicate names are not checked, so Find returns the earliest item added under a given
        /// name. CreateTime and BackupName are left unset here.
        /// </summary>
        public CacheInfo Add(string name, string path, long size)
        {
            CacheInfo item = new CacheInfo(owner);
            item.Name = name;
            item.Path = path;
            item.Size = size;
            this.Add(item);
            return item;
        }


        IBrowserCache IBrowserCacheList.Find(string name)
        {
            return this.Find(name);
        }

        /// <summary>
        /// Linear scan with ordinal, case-insensitive comparison; for example "Cache.db" matches
        /// "cache.DB". Returns null when nothing matches.
        /// </summary>
        public CacheInfo Find(string name)
        {
            foreach (CacheInfo info in this)
            {
                if (string.Equals(info.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return info;
                }
            }
            return null;
        }
        #endregion
    }

	
	/// <summary>
	/// Every property reads and writes a field of the inherited Record, so the item holds no values
	/// of its own.
	/// </summary>
	class CacheInfo : DataItem<BaseCacheRecord>, IBrowserCache
	{
		private CacheManager owner;
        public CacheInfo(CacheManager owner)
        {
            this.owner = owner;
        }

        #region IBrowserCache 成员

        public string Name
        {
            get
            {
                return this.Record.name;
            }
            set
            {
                this.Record.name = value;
            }
        }

        /// <summary>
        /// 缓存大小
        /// </summary>
        public long Size
        {
            get
            {
                return this.Record.size;
            }
            set
            {
                this.Record.size = value;
            }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime
        {
            get
            {
                return this.Record.time;
            }
            set
            {
                this.Record.time = value;
            }
        }

        /// <summary>
        /// 缓存路径
        /// </summary>
        public string Path
        {
            get
            {
                return this.Record.path;
            }
            set
            {
                this.Record.path = value;
            }
        }

        public string BackupName
        {
            get
            {
                return this.Record.backupName;
            }
            set
            {
                this.Record.backupName = value;
            }
        }

        #endregion
    }
	
	/// <summary>
	/// Plain storage for one cache entry, filled through the CacheInfo properties.
	/// </summary>
	class BaseCacheRecord : DataRecord
	{
		public string name;
        public long size;
        public DateTime time;
        public string path;
        public string backupName;
	}
}
