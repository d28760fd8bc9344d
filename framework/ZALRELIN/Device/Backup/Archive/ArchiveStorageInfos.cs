using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// An archive has one storage, at StorageRoot, seen both as its memory and as its card (the
    /// memory without a root path); it has no external card.
    /// </summary>
    internal class ArchiveStorageInfos : ReadSync, IStorageSpaceInfos, IDataStatistics
    {
        public ArchiveStorageInfos(ArchiveDevice device)
        {
            this.Memory = new ArchiveStorageInfo(device, "Phone", string.Empty, StoreMedium.Memory, true);
            this.Card = new ArchiveStorageInfo(device, "Phone", device.StorageRoot, StoreMedium.Card, true);
            this.ExternalCard = new ArchiveStorageInfo(device, "SD Card", string.Empty, StoreMedium.ExternalCard, false);
        }

        public event EventHandler MountedChanged;

        public IStorageSpaceInfo Memory { get; private set; }

        public IStorageSpaceInfo Card { get; private set; }

        public IStorageSpaceInfo ExternalCard { get; private set; }

        /// <summary>The figures are read when asked for, so there is nothing to load.</summary>
        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return true;
        }
    }
}
