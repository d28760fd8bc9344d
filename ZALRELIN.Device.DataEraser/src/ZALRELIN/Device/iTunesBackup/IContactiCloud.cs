namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A contact of the address book with the store it belongs to (0: kept on the phone only).</summary>
    public interface IContactiCloud : IContact
    {
        int StoreId { get; }
    }
}
