namespace ZALRELIN.Device
{
    public interface IContactNormalProperty : INamedProperty
    {
        string Value { get; set; }
        int Primary { get; set; }
    }
}
