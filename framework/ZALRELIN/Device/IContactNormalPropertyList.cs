namespace ZALRELIN.Device
{
    public interface IContactNormalPropertyList : INamedPropertyList<IContactNormalProperty>
    {
        IContactNormalProperty Add(string name, string value);
        IContactNormalProperty Add(int labelId, string value);
    }
}
