using System;

namespace ZALRELIN.Device.BlackBerry
{
    /// <summary>
    /// The phone memory and the two cards of a backup file; a file holds no sizes, so they stay zero.
    /// </summary>
    class StorageSpaceInfos : IStorageSpaceInfos
    {
        private StorageSpaceInfo memory = new StorageSpaceInfo(StoreMedium.FlashMemory, "Phone");
        private StorageSpaceInfo card = new StorageSpaceInfo(StoreMedium.SD, "Card");
        private StorageSpaceInfo externalCard = new StorageSpaceInfo(StoreMedium.XD, "ExternalCard");

        public StorageSpaceInfos(BlackBerryDevice device)
        {
        }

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

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(true, completed, userState);
        }

        public SyncState SyncState
        {
            get { return SyncState.Loaded; }
        }

        public MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.Read; }
        }

        public int SyncVersion
        {
            get { return 0; }
        }
    }
}
