namespace ZALRELIN.Device
{
    public interface IContactStringProperty : IContactProperty
    {
        string Value { get; set; }
    }
}
