namespace ZALRELIN.Device
{
    /// <summary>
    /// The phone's call blocking.
    /// </summary>
    public interface IBlockedListManager
    {
    }
}
