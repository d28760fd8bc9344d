namespace ZALRELIN.Device
{
    /// <summary>
    /// An iOS backup that app files are saved to or restored from.
    /// </summary>
    public interface IIOSBackupStorage
    {
    }
}
