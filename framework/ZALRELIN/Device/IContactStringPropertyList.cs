namespace ZALRELIN.Device
{
    public interface IContactStringPropertyList : IContactPropertyList<IContactStringProperty>
    {
        IContactStringProperty Add(string value);
    }
}
