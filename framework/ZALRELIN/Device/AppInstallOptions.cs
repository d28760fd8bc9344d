namespace ZALRELIN.Device
{
    /// <summary>
    /// Extra settings for installing an app; callers pass null for the device's defaults.
    /// </summary>
    public class AppInstallOptions
    {
    }
}
