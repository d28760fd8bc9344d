/*
 * Describes the three storage areas of a backup device. Only the card entry receives real numbers:
 * OnLoad measures the drive that holds the device folder. The phone memory and external card
 * entries keep their zero sizes.
 */
using ZALRELIN.Device.Base;
using System;
using System.IO;

namespace ZALRELIN.Device.FolderBackup
{
    internal class StorageSpaceInfos : ReadSync, IStorageSpaceInfos
    {
        BackupDevice device;
        StorageSpaceInfo memory;
        StorageSpaceInfo card;
        StorageSpaceInfo externalCard;

        public event EventHandler MountedChanged;

        public StorageSpaceInfos(BackupDevice device)
        {
            this.device = device;

            // All three entries are created with fixed names and the DonotNeed mount state. None
            // of them is replaced later, so references already handed out stay valid.
            memory = new StorageSpaceInfo(StoreMedium.Boot, "Phone", StorageMountState.DonotNeed);
            card = new StorageSpaceInfo(StoreMedium.Boot, "Card", StorageMountState.DonotNeed);
            externalCard = new StorageSpaceInfo(StoreMedium.CF, string.Empty, StorageMountState.DonotNeed);
        }

        void OnMountedChanged()
        {
            EventHandler mountedChanged = MountedChanged;
            if (mountedChanged != null)
                mountedChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Puts the inherited sync state back to Clear and advances the inherited sync version
        /// counter.
        /// </summary>
        internal void Reset()
        {
            syncState = SyncState.Clear;
            syncVersion++;
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            // The drive is found from the root of the directory that contains the device path.
            FileInfo file = new FileInfo(device.Path);
            DriveInfo info = new DriveInfo(file.Directory.Root.Name);
            // If the drive is not ready, such as a removable drive with no media, the card figures
            // keep their old values and the load reports failure.
            if (info.IsReady)
            {
                card.Available = info.AvailableFreeSpace;
                card.Total = info.TotalSize;
                // Used is computed here because setting the properties one by one does not derive
                // it.
                card.Used = info.TotalSize - info.AvailableFreeSpace;
                return true;
            }
            return false;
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
    }
}
