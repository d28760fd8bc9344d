namespace ZALRELIN.Device
{
    public interface IContactAccount
    {
        string Name { get; set; }
        string Type { get; set; }
        AccountKind Kind { get; set; }
        bool CanAdd { get; set; }
    }
}
