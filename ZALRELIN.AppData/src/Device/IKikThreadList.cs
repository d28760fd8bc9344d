namespace ZALRELIN.Device
{
    public interface IKikThreadList : IMsgThreadList, IMobileStatistics
    {
    }
}
