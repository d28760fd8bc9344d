namespace ZALRELIN.Device
{
    public interface INamedPropertyList<TI> : IContactPropertyList<TI>
    {
        TI Add(string name);
        TI Add(int labelId);
    }
}
