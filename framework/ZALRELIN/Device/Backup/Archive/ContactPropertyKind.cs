namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>Which list of a contact a property belongs to.</summary>
    public enum ContactPropertyKind
    {
        Phone,
        Email,
        IM,
        Address,
        Organization,
        Website,
        NickName,
        Note,
        Date,
        Sip,
        Group,
    }
}
