/*
 * Wraps a group record from the serialization layer, passing name, note, id and account fields
 * straight through to it. Membership is not stored on the group: Members is recomputed on every
 * read by scanning the owning manager's contacts for any whose group properties carry this group's
 * id. MemberCount is a separate field, kept apart from that scan.
 */
using System.Collections.Generic;

using ZALRELIN.Device.Base;
using ZALRELIN.Device.Quavilor.Serialization;

namespace ZALRELIN.Device.Quavilor
{
    class ContactGroup : DeviceObject<ContactGroupRecord>
                            ,IContactGroup
    {
        private ContactManager owner;
        /// <summary>
        /// Set only through MemberCount and never derived from Members, so it holds whatever was
        /// last assigned, starting at 0.
        /// </summary>
        int memberCount = 0;
        public ContactGroup(ContactManager owner)
        {
            this.owner = owner;
        }

        public ContactGroup(ContactManager owner, ContactGroupRecord record)
            : this(owner)
        {
            this.Record = record;
        }

        #region IContactGroup Members

        public string Name
        {
            get { return this.Record.Name; }
            set { this.Record.Name = value; }
        }

        public string Note
        {
            get { return this.Record.Note; }
            set { this.Record.Note = value; }
        }

        public int MemberCount
        {
            get { return memberCount; }
            set { memberCount = value; }
        }

        /// <summary>
        /// Each read builds a fresh list, so adding to or removing from it does not change any
        /// contact's groups.
        /// </summary>
        public ICollection<IContact> Members
        {
            get
            {
                int grpId = this.Id;
                List<IContact> contacts = new List<IContact>();
                // The loop variable is typed Contact, so every item in owner.Contacts must be a
                // Contact or the cast throws.
                foreach(Contact contact in this.owner.Contacts)
                {
                    foreach(IContactGroupProperty grp in contact.Groups)
                    {
                        if(grp.GroupId == grpId)
                        {
                            contacts.Add(contact);
                            // Stops at the first matching property, so a contact that lists the
                            // same group twice is added once.
                            break;
                        }
                    }
                }
                return contacts;
            }
        }

        #endregion

        #region IIntIdKeyDataItem Members

        public int Id
        {
            get { return this.Record.Id; }
            set { this.Record.Id = value; }
        }

        #endregion

        #region Account Members

        public string AccountName
        {
            get
            {
                return this.Record.AccountName;
            }
            set
            {
                this.Record.AccountName = value;
            }
        }

        public string AccountType
        {
            get
            {
                return this.Record.AccountType;
            }
            set
            {
                this.Record.AccountType = value;
            }
        }

        #endregion
    }
}
