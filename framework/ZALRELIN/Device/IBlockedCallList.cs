namespace ZALRELIN.Device
{
    /// <summary>
    /// Numbers whose calls are blocked.
    /// </summary>
    public interface IBlockedCallList
    {
    }
}
