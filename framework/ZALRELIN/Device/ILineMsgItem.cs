namespace ZALRELIN.Device
{
    public interface ILineMsgItem : IMsgItem2
    {
        int Id { get; }
    }
}
