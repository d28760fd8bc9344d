/*
 * Exposes a PhoneBookGroupItem as a DataRecord. AccountName, Id and Name read and write through to
 * the wrapped item, while Note and AccountType live only on this record.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;

    [Obfuscation]
    internal class ContactGroupRecord : DataRecord
    {
        public string Note;
        private PhoneBookGroupItem item;

        /// <summary>
        /// Leaves item null, so AccountName, Id and Name throw NullReferenceException on an
        /// instance built this way.
        /// </summary>
        public ContactGroupRecord()
        {
        }

        public ContactGroupRecord(PhoneBookGroupItem item)
        {
            this.item = item;
        }

        public string AccountName
        {
            get
            {
                return this.item.SyncAccountName;
            }
            set
            {
                this.item.SyncAccountName = value;
            }
        }

        public string AccountType { get; set; }

        public int Id
        {
            get
            {
                return this.item.RecordID;
            }
            set
            {
                this.item.RecordID = value;
            }
        }

        public string Name
        {
            get
            {
                // Prefers a non-empty display name. The setter writes only GroupName, so with
                // DisplayGroupName set to "A", assigning "B" still reads back "A".
                if (!string.IsNullOrEmpty(this.item.DisplayGroupName))
                {
                    return this.item.DisplayGroupName;
                }
                return this.item.GroupName;
            }
            set
            {
                this.item.GroupName = value;
            }
        }
    }
}
