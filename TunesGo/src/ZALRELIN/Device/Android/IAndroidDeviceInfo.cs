namespace ZALRELIN.Device.Android
{
    /// <summary>What an Android phone tells of itself beyond the common device info.</summary>
    public interface IAndroidDeviceInfo : IDeviceInfo
    {
        /// <summary>The phone's memory, as the phone writes it (e.g. "1.5 GB").</summary>
        string MemoryCapacity { get; }
    }
}
