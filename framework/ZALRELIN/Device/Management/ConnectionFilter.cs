namespace ZALRELIN.Device.Management
{
    /// <summary>
    /// The platforms the program works with; set once at start.
    /// </summary>
    public static class ConnectionFilter
    {
        public static MobilePlatformID PlatformFilter { get; set; }

        public static bool IsSupportPlatform(MobilePlatformID platform)
        {
            return (PlatformFilter & platform) != 0;
        }
    }
}
