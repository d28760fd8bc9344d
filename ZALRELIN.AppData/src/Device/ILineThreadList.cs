namespace ZALRELIN.Device
{
    public interface ILineThreadList : IMsgThreadList
    {
    }
}
