namespace ZALRELIN.Device
{
    public interface IContactIMProperty : IContactNormalProperty
    {
        string ServiceProvider { get; set; }
    }
}
