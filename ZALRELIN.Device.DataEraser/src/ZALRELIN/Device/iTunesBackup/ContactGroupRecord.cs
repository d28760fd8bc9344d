namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A row of AddressBook.sqlitedb's ABGroup.</summary>
    public class ContactGroupRecord : DataRecord
    {
        public int Id;
        public string Name;
        public int StoreId;
        public string AccountType;
    }
}
