namespace ZALRELIN.Device
{
    /// <summary>
    /// The file system an app keeps its documents in.
    /// </summary>
    public interface IFileService
    {
    }
}
