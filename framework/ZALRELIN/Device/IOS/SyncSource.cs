namespace ZALRELIN.Device.IOS
{
    /// <summary>
    /// Where an item of an iOS media library came from; tags of Unknown items are not edited.
    /// </summary>
    public enum SyncSource
    {
        Unknown = 0,
    }
}
