/*
 * Holds the size figures, root path, medium and mount state of one storage area. Sizes start at
 * zero. They can be filled in together by Load or set one by one through the properties, but only
 * Load derives Used from the other two.
 */
using System;

using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.FolderBackup
{
    public class StorageSpaceInfo : IStorageSpaceInfo
    {
        long total;
        long available;
        long used;
        StoreMedium storeMedium;
        string rootPath = string.Empty;
        StorageMountState mountState;

        public StorageSpaceInfo(StoreMedium storeMedium, string rootPath, StorageMountState mountState)
        {
            this.storeMedium = storeMedium;
            this.rootPath = rootPath;
            this.mountState = mountState;
        }

        public void Load(StoreMedium storeMedium, long total, long available, string rootPath, StorageMountState mountState)
        {
            this.storeMedium = storeMedium;
            // Negative inputs are clamped to 0 before Used is derived: total 100 and available 30
            // give used 70, while a total of -5 becomes 0. Used can still come out negative if
            // available exceeds total.
            this.total = Math.Max(0, total);
            this.available = Math.Max(0, available);
            this.used = this.total - this.available;
            this.rootPath = rootPath;
            this.mountState = mountState;
        }

        public string Name
        {
            // The display name is the root path, so the card's name is "Card" unless RootPath is
            // changed.
            get { return rootPath; }
        }

        public long Total
        {
            get { return total; }
            // Setting Total or Available does not recompute Used. Callers that set them separately
            // must set Used too, as StorageSpaceInfos.OnLoad does.
            set { total = value; }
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
            get { return mountState; }
        }

        public bool CanWrite
        {
            // Writability is not tracked, so reading this property throws.
            get { throw new NotSupportedException(); }
        }
    }
}
