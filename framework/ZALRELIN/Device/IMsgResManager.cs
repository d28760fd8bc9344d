namespace ZALRELIN.Device
{
    /// <summary>
    /// A chat app's data: its message threads.
    /// </summary>
    public interface IMsgResManager
    {
        IMsgThreadList Threads { get; }
    }
}
