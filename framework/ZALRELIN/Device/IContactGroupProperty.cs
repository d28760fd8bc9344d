namespace ZALRELIN.Device
{
    public interface IContactGroupProperty : IContactProperty
    {
        int GroupId { get; set; }
        string Name { get; }
    }
}
