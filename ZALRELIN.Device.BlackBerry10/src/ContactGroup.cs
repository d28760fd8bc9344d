/*
 * Represents a contact group backed by a GroupRecord and tied to the contact manager that owns it.
 * Membership is not stored on the group: Members is rebuilt on each read by scanning the manager's
 * contacts for entries carrying this group's Id, while MemberCount is a separate stored number.
 */
using System;
using System.Collections.Generic;

namespace ZALRELIN.Device.BlackBerry
{
    class ContactGroup : DataItem<GroupRecord>, IContactGroup
    {
        ContactManager owner;
        internal ContactGroup(ContactManager owner)
        {
            this.owner = owner;
        }

        internal ContactGroup(ContactManager owner, string name)
        {
            this.owner = owner;
            Record.name = name;
        }

        #region IContactGroup Members

        public object Clone()
        {
            // Copies values through the new group's properties, so the clone holds them in its own
            // record rather than sharing this one; the manager reference is shared.
            return new ContactGroup(owner, Name)
            {
                Id = Id,
                MemberCount = memberCount,
                AccountName = AccountName,
                AccountType = AccountType,
                Note = Note
            };
        }


        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        public ICollection<IContact> Members
        {
            get
            {
                int gid = Id;
                List<IContact> contacts = new List<IContact>();
                // Each read walks every contact and its group entries, so cost grows with contacts
                // times entries; break stops at the first match, so a contact listed twice in the
                // group appears once.
                foreach (Contact contact in owner.Contacts)
                {
                    foreach (IContactGroupProperty p in contact.Groups)
                    {
                        if (p.GroupId == gid)
                        {
                            contacts.Add(contact);
                            break;
                        }
                    }
                }
                // A new list is built on every call, so adding to or removing from it does not
                // change membership.
                return contacts;
            }
        }

        public int Id
        {
            get { return Record.id; }
            set { Record.id = value; }
        }

        public string Name
        {
            get
            {
                return Record.name;
            }
            set
            {
                Record.name = value;
            }
        }

        public string Note
        {
            get
            {
                return Record.note;
            }
            set
            {
                Record.note = value;
            }
        }

        public string AccountName
        {
            get
            {
                return Record.accountname;
            }
            set
            {
                Record.accountname = value;
            }
        }

        public string AccountType
        {
            get
            {
                return Record.accounttype;
            }
            set
            {
                Record.accounttype = value;
            }
        }

        #endregion

        /// <summary>
        /// Held outside the record and never computed from Members, so it can differ from
        /// Members.Count.
        /// </summary>
        int memberCount;

        public int MemberCount
        {
            get
            {
                return memberCount;
            }
            set
            {
                memberCount = value;
            }
        }

    }
}
