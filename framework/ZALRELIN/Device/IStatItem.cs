namespace ZALRELIN.Device
{
    /// <summary>
    /// A count of items and their size, loaded without loading the items.
    /// </summary>
    public interface IStatItem
    {
        int Count { get; set; }

        long Size { get; set; }

        bool IsDirtied { get; set; }
    }
}
