/*
 * Holds one storage area's total, available and used sizes with its medium and root path. The
 * constructor sets only the medium and path, so all sizes read 0 until Load runs. Load clamps the
 * inputs and derives Used from them. Name returns the root path, and CanWrite is always false.
 */
using System;
using System.Linq;

namespace ZALRELIN.Device.BlackBerry
{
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

        public void Load(StoreMedium storeMedium, long total, long available, string rootPath)
        {
            this.storeMedium = storeMedium;
            // Negative inputs become 0 before Used is computed. For example, total 100 and
            // available -5 give available 0 and used 100, while total 50 and available 80 give
            // used -30.
            this.total = Math.Max(0, total);
            this.available = Math.Max(0, available);
            this.used = this.total - this.available;
            this.rootPath = rootPath;
        }

        public string Name
        {
            get { return rootPath; }
        }

        /// <summary>
        /// 总空间
        /// </summary>
        public long Total
        {
            get
            {
                return total;
            }
            // The setters write single fields with no clamping and never recompute Used, so
            // setting Total or Available leaves Used as it was.
            set
            {
                total = value;
            }
        }

        /// <summary>
        /// 剩余空间
        /// </summary>
        public long Available
        {
            get
            {
                return available;
            }
            set
            {
                available = value;
            }
        }

        /// <summary>
        /// 已使用空间
        /// </summary>
        public long Used
        {
            get
            {
                return used;
            }
            set
            {
                used = value;
            }
        }

        /// <summary>
        /// 存储媒介
        /// </summary>
        public StoreMedium StoreMedium
        {
            get { return storeMedium; }
        }

        /// <summary>
        /// 存储路径
        /// </summary>
        public string RootPath
        {
            get
            {
                return rootPath;
            }
            set
            {
                rootPath = value;
            }
        }

        public StorageMountState MountState
        {
            get { throw new NotImplementedException(); }
        }

        public bool CanWrite
        {
            get { return false; }
        }
    }
}
