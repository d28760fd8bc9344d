/*
 * Gives a backup device three fixed storage entries: phone memory named "Phone", a card rooted at
 * the backup folder and an external card named "ExternalCard". Each entry's sizes stay 0 until
 * StorageSpaceInfo.Load or the size setters fill them, and its Name is its root path. The
 * collection reports itself as already synced, and refuses any load. Reading MountState or
 * CanWrite on an entry throws.
 */
using System;

namespace ZALRELIN.Device.Quavilor
{
    /// <summary>
    /// Fixed storage entries for a backup; nothing is read from a device and loading is not
    /// supported.
    /// </summary>
    internal class StorageSpaceInfos : IStorageSpaceInfos
    {
        /// <summary>
        /// Read only in the constructor, to take BackupFilePath for the card entry, so the device
        /// must not be null there.
        /// </summary>
        private QuavilorBackupDevice device;
        private StorageSpaceInfo memory;
        private StorageSpaceInfo card;
        private StorageSpaceInfo externalCard;
        /// <summary>
        /// Starts at 0, so the first read of SyncVersion gives 0, the next 1, and so on.
        /// </summary>
        private int syncVersion;

        public StorageSpaceInfos(QuavilorBackupDevice device)
        {
            this.device = device;
            this.memory = new StorageSpaceInfo(StoreMedium.Memory, "Phone");
            // The card entry has the backup path as its root; Util.GetStoreMedium compares paths
            // against these roots.
            this.card = new StorageSpaceInfo(StoreMedium.Card, this.device.BackupFilePath);
            this.externalCard = new StorageSpaceInfo(StoreMedium.ExternalCard, "ExternalCard");
        }

        private void OnMountedChanged()
        {
            // The null check keeps raising the event from throwing when nothing has subscribed.
            if (this.MountedChanged != null)
            {
                this.MountedChanged(this, EventArgs.Empty);
            }
        }

        internal void Reset()
        {
        }

        public IStorageSpaceInfo Memory
        {
            get
            {
                return this.memory;
            }
        }

        public IStorageSpaceInfo Card
        {
            get
            {
                return this.card;
            }
        }

        public IStorageSpaceInfo ExternalCard
        {
            get
            {
                return this.externalCard;
            }
        }

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            // Throws rather than returning a null task as the message lists do, so callers must
            // not try to load these entries.
            throw new NotSupportedException();
        }

        public SyncState SyncState
        {
            get
            {
                // Reported as completed at once, since the entries are fixed and there is nothing
                // to wait for.
                return SyncState.Completed;
            }
        }

        public MobileSyncSupports SyncSupports
        {
            get
            {
                // The zero value of the enum.
                return default(MobileSyncSupports);
            }
        }

        /// <summary>
        /// Every read returns the current value and then increases it, so two reads never give the
        /// same number.
        /// </summary>
        public int SyncVersion
        {
            get
            {
                return this.syncVersion++;
            }
        }


        public event EventHandler MountedChanged;
    }
    public class StorageSpaceInfo : IStorageSpaceInfo
    {
        /// <summary>
        /// All three sizes are 0 after construction, until Load or a setter changes them.
        /// </summary>
        private long total;
        private long available;
        private long used;
        private StoreMedium storeMedium;
        /// <summary>
        /// The initializer is replaced in the constructor, so the root is whatever was passed in,
        /// null included.
        /// </summary>
        private string rootPath = string.Empty;

        public StorageSpaceInfo(StoreMedium storeMedium, string rootPath)
        {
            this.storeMedium = storeMedium;
            this.rootPath = rootPath;
        }

        /// <summary>
        /// Negative sizes become 0, and used is total minus available, e.g. 100 and 30 give used
        /// 70; it can be negative if available is more than total.
        /// </summary>
        public void Load(StoreMedium storeMedium, long total, long available, string rootPath)
        {
            this.storeMedium = storeMedium;
            this.total = Math.Max(0L, total);
            this.available = Math.Max(0L, available);
            this.used = this.total - this.available;
            this.rootPath = rootPath;
        }

        public string Name
        {
            // The root path doubles as the display name, so the memory entry's name is "Phone".
            get
            {
                return rootPath;
            }
        }


        /// <summary>
        /// Unlike Load, the Total, Available and Used setters store values as given: no clamping to
        /// 0, and Used is not recomputed.
        /// </summary>
        public long Total
        {
            get
            {
                return this.total;
            }
            set
            {
                this.total = value;
            }
        }

        public long Available
        {
            get
            {
                return this.available;
            }
            set
            {
                this.available = value;
            }
        }

        public long Used
        {
            get
            {
                return this.used;
            }
            set
            {
                this.used = value;
            }
        }

        public StoreMedium StoreMedium
        {
            get
            {
                return this.storeMedium;
            }
        }

        public string RootPath
        {
            get
            {
                return this.rootPath;
            }
            set
            {
                this.rootPath = value;
            }
        }

        public StorageMountState MountState
        {
            // Every read throws NotSupportedException, as does CanWrite below.
            get { throw new NotSupportedException(); }
        }


        public bool CanWrite
        {
            get { throw new NotSupportedException(); }
        }
    }
}
