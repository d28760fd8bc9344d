namespace ZALRELIN.Device.IOS
{
    /// <summary>What an iOS device tells of itself beyond IDeviceInfo.</summary>
    public interface IIOSDeviceInfo : IDeviceInfo
    {
        /// <summary>Whether the device takes media tags written back by the PC (song info fixes).</summary>
        bool SupportsAirTraffic { get; }
    }
}
