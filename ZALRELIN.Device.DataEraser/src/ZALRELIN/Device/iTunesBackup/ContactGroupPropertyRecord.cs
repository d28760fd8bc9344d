namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A contact's membership of a group.</summary>
    public class ContactGroupPropertyRecord : DataRecord
    {
        public int Id;
        public int GroupId;
        public string Name;
    }
}
