using System;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The identity of the device an archive holds, kept in its DeviceInfo.xml.</summary>
    [Serializable]
    public class DeviceInfoRecord : DataRecord
    {
        public string DisplayName { get; set; }

        public string Manufacturer { get; set; }

        public string Brand { get; set; }

        public string Model { get; set; }

        public MobilePlatformID OSPlatform { get; set; }

        public string OSVersion { get; set; }

        public string SerialNumber { get; set; }

        public string PhoneNumber { get; set; }

        public string IMEI { get; set; }

        public int ScreenWidth { get; set; }

        public int ScreenHeight { get; set; }

        /// <summary>Bytes of storage of the device; 0 for all the disk it is kept on.</summary>
        public long Capacity { get; set; }

        public bool HasRoot { get; set; }
    }
}
