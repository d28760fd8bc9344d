namespace ZALRELIN.Device
{
    public interface ITitledObject
    {
        string Title { get; }
    }
}
