using System;

namespace ZALRELIN.Device
{
    public interface ICallItem : IDataItem, IRecoveryDataItem, IMobileItemSync
    {
        int Id { get; }
        string Number { get; }
        DateTime Time { get; }
        TimeSpan Duration { get; }
        CallType CallType { get; }
    }
}
