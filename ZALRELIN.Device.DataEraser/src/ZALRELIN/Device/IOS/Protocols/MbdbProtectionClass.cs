namespace ZALRELIN.Device.IOS.Protocols
{
    /// <summary>The data protection class a backup manifest entry keeps its file under.</summary>
    public enum MbdbProtectionClass : byte
    {
        unProtected = 0,
        NSFileProtectionComplete = 1,
        NSFileProtectionNone = 4,
    }
}
