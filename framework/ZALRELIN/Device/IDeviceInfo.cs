using System;
using System.Drawing;

namespace ZALRELIN.Device
{
    /// <summary>
    /// What a connected device tells about itself, loaded with Load.
    /// </summary>
    public interface IDeviceInfo : IMobileReadSync
    {
        string DisplayName { get; }

        string CustomName { get; }

        string Manufacturer { get; }

        string Brand { get; }

        string Model { get; }

        string Carrier { get; }

        string PhoneNumber { get; }

        string SerialNumber { get; }

        string WiFiAddress { get; }

        string IMEI { get; }

        string MEID { get; }

        string IMSI { get; }

        MobilePlatformID OSPlatform { get; }

        string OSVersion { get; }

        Version OSVersionCode { get; }

        string FirmwareVersion { get; }

        Size ScreenSize { get; }

        string Language { get; }

        string Country { get; }

        string Locale { get; }

        string TimeZone { get; }

        string Baseband { get; }

        string Bootloader { get; }

        string BatteryLevel { get; }

        BatteryStatus BatteryStatus { get; }

        bool HasRoot { get; }

        IDeviceInfoDictionary DeviceInfoDict { get; }

        event SyncCompletedHandler Loaded;

        event EventHandler Changed;

        event BatteryNotifyEventHandler BatteryNotification;

        void LoadBaseInfo(IDeviceBaseInfo baseInfo);
    }
}
