namespace ZALRELIN.Device
{
    public interface ICalendar : IAccount, IDataItem, IRecoveryDataItem, IMobileItemSync
    {
        string Title { get; set; }
    }
}
