namespace ZALRELIN.Device
{
    public interface IKikMsgItem : IMsgItem2
    {
    }
}
