namespace ZALRELIN.Device
{
    public interface IWeChatManager
    {
    }
}
