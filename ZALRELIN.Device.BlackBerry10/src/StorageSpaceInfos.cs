/*
 * Holds storage figures for a BlackBerry 10 device as three fixed StorageSpaceInfo entries, for
 * phone memory, card and external card, each created with its medium and a root name. The owner
 * exposes them through IStorageSpaceInfos and reports itself as a read-only sync source that is
 * always in the Completed state. Each StorageSpaceInfo keeps total, available and used byte
 * counts, set either together through Load, which derives the used figure, or one at a time
 * through the property setters.
 */
using System;
using ZALRELIN.Device;
using ZALRELIN.Common;

namespace ZALRELIN.Device.BlackBerry
{
    class StorageSpaceInfos : IStorageSpaceInfos, IMobileReadSync
    {
        private BlackBerry10Device device;
        private StorageSpaceInfo memory;
        private StorageSpaceInfo card;
        private StorageSpaceInfo externalCard;
        private int syncVersion;

        public StorageSpaceInfos(BlackBerry10Device device)
        {
            this.device = device;
            // The second argument becomes both RootPath and Name until Load or the setter replaces
            // it.
            memory = new StorageSpaceInfo(StoreMedium.IPhone, "Phone");
            card = new StorageSpaceInfo(StoreMedium.SDCard, "Card");
            externalCard = new StorageSpaceInfo(StoreMedium.ExternalSD, "ExternalCard");
        }

        private void OnMountedChanged()
        {
            if (MountedChanged != null)
            {
                MountedChanged(this, EventArgs.Empty);
            }
        }

        internal void Reset()
        {
        }

        #region IStorageSpaceInfos Members

        public IStorageSpaceInfo Memory
        {
            get { return memory; }
        }

        public IStorageSpaceInfo Card
        {
            get { return card; }
        }

        public IStorageSpaceInfo ExternalCard
        {
            get { return externalCard; }
        }

        public event EventHandler MountedChanged;

        #endregion

        #region IMobileReadSync Members

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        public SyncState SyncState
        {
            get { return SyncState.Completed; }
        }

        public MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.Read; }
        }

        /// <summary>
        /// Post-increment: each read returns the current value and then adds one, so successive
        /// reads give 0, 1, 2 and so on.
        /// </summary>
        public int SyncVersion
        {
            get { return syncVersion++; }
        }

        #endregion
    }

    class StorageSpaceInfo : IStorageSpaceInfo
    {
        private long total;
        private long available;
        private long used;
        private StoreMedium storeMedium;
        private string rootPath = string.Empty;

        public StorageSpaceInfo(StoreMedium storeMedium, string rootPath)
        {
            this.storeMedium = storeMedium;
            this.rootPath = rootPath;
        }

        /// <summary>
        /// Negative inputs are clamped to zero before used is derived; for example total 100 and
        /// available 30 give used 70, and a total of -5 is stored as 0. Available above total gives
        /// a negative used value.
        /// </summary>
        public void Load(StoreMedium storeMedium, long total, long available, string rootPath)
        {
            this.storeMedium = storeMedium;
            this.total = Math.Max(0, total);
            this.available = Math.Max(0, available);
            this.used = this.total - this.available;
            this.rootPath = rootPath;
        }
    

        #region IStorageSpaceInfo Members

        public string Name
        {
            get { return rootPath; }
        }

        public long Total
        {
            get
            {
                return total;
            }
            // The setters change one figure only; Used is not recomputed from Total and Available
            // here.
            set{total = value;}
        }

        public long Available
        {
            get { return available; }
            set { available = value; }
        }

        public long Used
        {
            get { return used; }
            set { used = value; }
        }

        public StoreMedium StoreMedium
        {
            get { return storeMedium; }
        }

        public string RootPath
        {
            get { return rootPath; }
            set { rootPath = value; }
        }

        public StorageMountState MountState
        {
            get { throw new NotImplementedException(); }
        }

        public bool CanWrite
        {
            get { throw new NotImplementedException(); }
        }
        #endregion
    }
}
