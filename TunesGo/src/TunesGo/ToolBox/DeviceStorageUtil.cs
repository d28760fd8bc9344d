/*
 * Tracks free space on a device's internal card and external card, and picks the card root that
 * each copied file goes to. ReGetDeviceStorage must run first: it stores the device, reloads its
 * storage info and caches both available counts. GetRootPath then reads those cached counts and
 * honours the SyncToDeviceCard setting. After each choice it subtracts the file size plus 1 MiB
 * from the cached count it charges, so a batch of files is spread across the cards without
 * reloading.
 */
using ZALRELIN;
using ZALRELIN.Device;

namespace TunesGo.ToolBox
{
    public class DeviceStorageUtil
    {
        /// <summary>
        /// 外插卡可用空间
        /// </summary>
        private long exCardAvailableSpace;
        /// <summary>
        /// 外插卡可用空间
        /// </summary>
        public long ExCardAvailableSpace
        {
            get { return exCardAvailableSpace; }
            set { exCardAvailableSpace = value; }
        }

        /// <summary>
        /// 设备卡可用空间
        /// </summary>
        private long cardAvailableSpace;
        /// <summary>
        /// 设备卡可用空间
        /// </summary>
        public long CardAvailableSpace
        {
            get { return cardAvailableSpace; }
            set { cardAvailableSpace = value; }
        }

        /// <summary>
        /// Set only by ReGetDeviceStorage, and until then GetRootPath returns an empty path.
        /// </summary>
        private IMobileDevice device; 

        public DeviceStorageUtil()
        {
        }

        /// <summary>
        /// 重新获取卡存储空间大小
        /// </summary>
        /// <param name="device"></param>
        public void ReGetDeviceStorage(IMobileDevice device)
        {
            this.device = device;
            // Blocks on the reload with a 20 * 1000 wait limit before reading Card and
            // ExternalCard.
            device.StorageInfos.Load(null, null).WaitDone(20 * 1000);

            // When a card's info is null, its cached count keeps its previous value, which is 0
            // before any load.
            if (null != device.StorageInfos.Card)
            {
                cardAvailableSpace = device.StorageInfos.Card.Available;
            }

            if (null != device.StorageInfos.ExternalCard)
            {
                exCardAvailableSpace = device.StorageInfos.ExternalCard.Available;
            }
        }

        /// <summary>
        /// 获取设备磁盘的路径
        /// </summary>
        /// <param name="filesize">拷贝到手机中的文件大小</param>
        /// <param name="cardType">磁盘类型</param>
        /// <returns></returns>
        public string GetRootPath(long filesize,out string cardType)
        {
            // Defaults to Internal, and only the external-card branch changes it.
            cardType = "Internal";

                if (null == device)
                {
                    return string.Empty;
                }

                string rootPath = string.Empty;

                // 检测卡剩余空间是否足够
                if ((null != device.StorageInfos.Card) && ((cardAvailableSpace - filesize) > (50 * 1024 * 1024)))
                {
                    rootPath = device.StorageInfos.Card.RootPath;
                }

                // 如果配置设置为优先存储到外插卡
                if (!TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard ||
                    (TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard && string.IsNullOrEmpty(rootPath)))
                {
                    if ((null != device.StorageInfos.ExternalCard) && !string.IsNullOrEmpty(device.StorageInfos.ExternalCard.RootPath) &&
                        ((exCardAvailableSpace - filesize) > (50 * 1024 * 1024)))
                    {
                        rootPath = device.StorageInfos.ExternalCard.RootPath;
                        // Charges the file plus 1 MiB against the cached external space, so later
                        // calls in the batch see less room.
                        exCardAvailableSpace = exCardAvailableSpace - filesize - (1024 * 1024);
                        cardType = "External";

                        return rootPath;
                    }
                }

                // Reached whenever the external card was not chosen, so the internal count is
                // charged even when rootPath is empty.
                cardAvailableSpace = cardAvailableSpace - filesize - (1024 * 1024);
            cardType = "Internal";

                return rootPath;
            
        }

    }
}
