namespace ZALRELIN.Device.SEAndroid
{
    /// <summary>The step a full wipe is at.</summary>
    public enum WipeStep
    {
        None = 0,
        App,
        Media,
        Photo,
        MemoryCard,
        Setting,
    }
}
