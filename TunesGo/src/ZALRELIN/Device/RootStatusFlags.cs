namespace ZALRELIN.Device
{
    /// <summary>What the root notice is asked to do for a phone.</summary>
    public enum RootStatusFlags
    {
        Android_Other
    }
}
