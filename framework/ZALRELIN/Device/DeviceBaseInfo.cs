using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Base info filled from what the device reports when it is found. The product version is
    /// kept as OSVersion, 0.0 when it is not a version; the generation, phone numbers and
    /// built-in storage flag are not kept, as nothing reads them.
    /// </summary>
    public class DeviceBaseInfo : IDeviceBaseInfo, IDisposable
    {
        public DeviceBaseInfo(string deviceId, string serialNumber, string productType, string generation,
            string productVersion, string deviceName, MobilePlatformID platform, string phoneNumber, string phone,
            bool isBuildInStorageExist)
        {
            Id = deviceId;
            PSN = serialNumber;
            Model = productType;
            DisplayName = deviceName;
            OSPlatform = platform;
            Version version;
            OSVersion = Version.TryParse(productVersion, out version) ? version : new Version(0, 0);
        }

        public string Id { get; protected set; }

        public string PSN { get; protected set; }

        public string DisplayName { get; set; }

        public string Manufacturer { get; set; }

        public string Brand { get; set; }

        public string Model { get; set; }

        public MobilePlatformID OSPlatform { get; set; }

        public Version OSVersion { get; set; }

        public DeviceWorkingMode WorkingMode { get; set; }

        public string LargeIcon { get; set; }

        public string Address { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
