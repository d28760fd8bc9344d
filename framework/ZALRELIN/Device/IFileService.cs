namespace ZALRELIN.Device
{
    /// <summary>
    /// The document storage of an app on the device. No member is used yet: the readers that have
    /// one throw NotSupportedException.
    /// </summary>
    public interface IFileService
    {
    }
}
