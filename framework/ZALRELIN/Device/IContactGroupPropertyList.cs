namespace ZALRELIN.Device
{
    public interface IContactGroupPropertyList : IContactPropertyList<IContactGroupProperty>
    {
        IContactGroupProperty Add(int groupid);
        bool Contains(int groupid);
    }
}
