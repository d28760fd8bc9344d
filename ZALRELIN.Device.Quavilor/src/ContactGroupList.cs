/*
 * Keeps the contact groups for one manager and hands out ids for new groups. Add derives the next
 * id from the groups already present, and the name overload names the result. The two Find
 * overloads look up by id or by name with a linear scan.
 */
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Quavilor.Serialization;

namespace ZALRELIN.Device.Quavilor
{
    class ContactGroupList : ReadWriteSyncItemList<ContactGroup,IContactGroup>,IContactGroupList
    {
        private ContactManager owner;
        int maxId = 0;
        public ContactGroupList(ContactManager owner)
        {
            this.owner = owner;
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return true;
        }



        protected override bool OnSave(AsyncTask task, object userState)
        {
            return true;
        }

        /// <summary>
        /// Ids count up past the highest id of the groups already in the list.
        /// </summary>
        public IContactGroup Add()
        {
            // Rescanning on every call picks up groups added by other paths. With ids 3 and 7
            // present and maxId at 0, maxId becomes 7 and the new group gets 8.
            foreach(IContactGroup ic in this)
            {
                if(ic.Id > maxId)
                    maxId = ic.Id;
            }
            ContactGroup contact = new ContactGroup(this.owner);
            contact.Id = ++maxId;
            this.Add(contact);
            return contact;
        }

        public IContactGroup Add(string name)
        {
            IContactGroup contact = this.Add();
            contact.Name = name;
            return contact;
        }

        public IContactGroup Find(int id)
        {
            foreach(IContactGroup ic in this)
            {
                if(ic.Id == id)
                    return ic;
            }
            return null;
        }

        public IContactGroup Find(string name)
        {
            foreach(IContactGroup ic in this)
            {
                // Uses ordinal, case-sensitive equality, unlike account lookup by name; the first
                // match is returned.
                if(ic.Name == name)
                    return ic;
            }
            return null;
        }
    }
}
