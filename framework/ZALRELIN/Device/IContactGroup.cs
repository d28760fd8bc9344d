namespace ZALRELIN.Device
{
    public interface IContactGroup : IAccount, IDataItem, IRecoveryDataItem, IMobileItemSync
    {
        string Name { get; set; }
    }
}
