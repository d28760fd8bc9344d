namespace ZALRELIN.Device
{
    /// <summary>
    /// Where an app is installed to; Auto leaves the choice to the device.
    /// </summary>
    public enum AppInstallMedia
    {
        Auto = 0,
    }
}
