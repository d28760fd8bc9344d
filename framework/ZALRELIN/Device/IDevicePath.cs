namespace ZALRELIN.Device
{
    /// <summary>
    /// Path rules of a device's file system.
    /// </summary>
    public interface IDevicePath
    {
        char DirectorySeparatorChar { get; }

        string Combine(string path1, string path2);
    }
}
