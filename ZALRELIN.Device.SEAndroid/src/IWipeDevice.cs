namespace ZALRELIN.Device.SEAndroid
{
    /// <summary>A phone that can be wiped: the service SEAndroidDevice registers on the connection.</summary>
    public interface IWipeDevice
    {
        IMobileDevice Device { get; set; }

        IDeviceInfo DeviceInfo { get; }

        IDeviceConnection Connection { get; }

        IWipeManager WipeManager { get; }

        IScanManager ScanManager { get; }
    }
}
