namespace ZALRELIN.Device
{
    public interface IContactIMPropertyList : INamedPropertyList<IContactIMProperty>
    {
        IContactIMProperty Add(string name, string value);
        IContactIMProperty Add(int labelId, string value);
    }
}
