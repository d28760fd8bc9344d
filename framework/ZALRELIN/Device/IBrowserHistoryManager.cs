namespace ZALRELIN.Device
{
    public interface IBrowserHistoryManager
    {
        IBrowserHistoryList Histories { get; }
    }
}
