namespace ZALRELIN.Device
{
    /// <summary>
    /// Path rules of the storage a file lives on. No member is used yet.
    /// </summary>
    public interface IPathService
    {
    }
}
