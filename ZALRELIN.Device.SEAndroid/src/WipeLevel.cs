namespace ZALRELIN.Device.SEAndroid
{
    /// <summary>How thoroughly to wipe; WipeManager does not use it.</summary>
    public enum WipeLevel
    {
        High = 0,
    }
}
