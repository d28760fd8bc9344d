namespace ZALRELIN.Device
{
    public interface IRecordingManager : IMobileResManager
    {
    }
}
