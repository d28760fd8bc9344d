using System.Collections.Generic;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>A property list of a contact, as the contact loads, writes, accepts and rejects it.</summary>
    internal interface IContactPropertyRecords
    {
        void Load(ContactPropertyRecord record);

        void CollectRecords(List<ContactPropertyRecord> records);

        void AcceptChanges();

        void RejectChanges();
    }
}
