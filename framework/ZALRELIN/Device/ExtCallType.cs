namespace ZALRELIN.Device
{
    public enum ExtCallType
    {
        None,
        Normal = None,
        Android
    }
}
