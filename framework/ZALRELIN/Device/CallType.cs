namespace ZALRELIN.Device
{
    /// <summary>
    /// Values as the phones' call logs store them.
    /// </summary>
    public enum CallType
    {
        Incoming = 1,
        incoming = Incoming,
        Outgoing = 2,
        outgoing = Outgoing,
        Missed = 3,
        missed = Missed,
        Rejected = 5,
        Blocked = 6,
        completed = 7
    }
}
