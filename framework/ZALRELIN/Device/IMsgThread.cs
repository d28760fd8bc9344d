namespace ZALRELIN.Device
{
    /// <summary>
    /// A conversation: SMS threads and the chat apps' threads.
    /// </summary>
    public interface IMsgThread : IDataItem, IRecoveryDataItem
    {
        IMsgItemList Items { get; }
        string ChatName { get; }
    }
}
