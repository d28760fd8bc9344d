namespace ZALRELIN.Device
{
    public interface IAudioCategory : ITitledObject
    {
        int Id { get; }
    }
}
