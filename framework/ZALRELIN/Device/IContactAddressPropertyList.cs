namespace ZALRELIN.Device
{
    public interface IContactAddressPropertyList : INamedPropertyList<IAddressProperty>
    {
    }
}
