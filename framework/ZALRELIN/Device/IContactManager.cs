namespace ZALRELIN.Device
{
    public interface IContactManager : IMobileResManager, IMobileReadSync
    {
        IContactList Contacts { get; }
        IContactGroupList Groups { get; }
        IContactAccountList Accounts { get; }
        IContactPropertyLabelList Labels { get; }
        ContactCapacitabilities Capacitabibities { get; }
    }
}
