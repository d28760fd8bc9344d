namespace ZALRELIN.Device.Transfer
{
    /// <summary>A message transfer, which copies whole conversations.</summary>
    public interface IMessageTransferTask
    {
        ISmsThreadList TransferThreads { get; set; }
    }
}
