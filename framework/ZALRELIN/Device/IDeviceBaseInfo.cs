using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// What is known of a device before it is connected: its identity and platform.
    /// </summary>
    public interface IDeviceBaseInfo
    {
        string Id { get; }

        string PSN { get; }

        string DisplayName { get; }

        string Manufacturer { get; }

        string Brand { get; }

        string Model { get; }

        MobilePlatformID OSPlatform { get; }

        Version OSVersion { get; }

        DeviceWorkingMode WorkingMode { get; }

        string LargeIcon { get; }

        string Address { get; set; }
    }
}
