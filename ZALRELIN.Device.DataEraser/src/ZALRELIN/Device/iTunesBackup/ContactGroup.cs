using System.Collections.Generic;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A group of the backup's address book, with the ids of its members.</summary>
    internal class ContactGroup : DataItem<ContactGroupRecord>, IContactGroup
    {
        public ContactGroup(ContactGroupRecord record)
            : base(record)
        {
            this.MemberIds = new List<string>();
        }

        public List<string> MemberIds { get; private set; }

        public int Id
        {
            get { return this.Record.Id; }
            set { this.Record.Id = value; }
        }

        public string Name
        {
            get { return this.Record.Name; }
            set { this.Record.Name = value; }
        }

        public string AccountName
        {
            get { return this.Record.Name; }
            set { this.Record.Name = value; }
        }

        public string AccountType
        {
            get { return this.Record.AccountType; }
            set { this.Record.AccountType = value; }
        }
    }
}
