namespace ZALRELIN.Device
{
    public interface IRingtoneManager : IMobileResManager
    {
    }
}
