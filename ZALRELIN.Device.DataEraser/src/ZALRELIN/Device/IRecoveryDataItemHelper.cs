namespace ZALRELIN.Device
{
    public static class IRecoveryDataItemHelper
    {
        /// <summary>Whether the item was read back from deleted data (such items are not in the databases any more).</summary>
        public static bool IsRecovered(this IDataItem item)
        {
            IRecoveryDataItem recovery = item as IRecoveryDataItem;
            return recovery != null && recovery.RecoveryState == RecoveryDataItemState.Recovered;
        }
    }
}
