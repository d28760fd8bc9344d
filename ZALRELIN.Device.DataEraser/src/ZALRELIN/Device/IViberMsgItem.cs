namespace ZALRELIN.Device
{
    /// <summary>A message of a Viber conversation.</summary>
    public interface IViberMsgItem : IMsgItem
    {
    }
}
