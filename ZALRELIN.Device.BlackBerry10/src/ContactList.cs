/*
 * Holds the contacts of one ContactManager and answers lookups by id and by phone number. Contacts
 * created through Add receive an id from a pseudo-random sequence shared by all instances, and the
 * name overload fills in the name parts after that. EnsureLoad returns true right away once the
 * state is Loaded and otherwise runs Load and waits. The paged Load returns no task, and both Save
 * overloads throw NotImplementedException.
 */
using System;
using ZALRELIN.Device.Base;
using ZALRELIN.Common;

namespace ZALRELIN.Device.BlackBerry
{
    internal class ContactList : DataItemList<Contact, IContact>, IContactList
    {
        private ContactManager owner;
        private BlackBerry10Device device;
        private SyncState syncState = SyncState.None;
        /// <summary>
        /// Static, so every ContactList in the process draws from one sequence. Each Add seeds a
        /// new Random with the previous value, so the same series of ids repeats from one run to
        /// the next.
        /// </summary>
        private static int randomId;

        internal ContactList(ContactManager owner, BlackBerry10Device device)
        {
            this.owner = owner;
            this.device = device;
        }

        #region IMobilePageReadSync Members

        public bool EnsureLoad()
        {
            // The || short-circuits, so Load is only called when the state is not Loaded.
            return syncState == SyncState.Loaded || this.Load(null, null).WaitDone(-1);
        }

        #endregion

        #region IMobileReadSync Members

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            // Delegates with a page size of 100 and no per-page handler.
            return Load(100, null, completed, userState);
        }

        public IAsyncTask Load(int pageSize, SyncPageReadHandler pageCompleted, SyncCompletedHandler completed, object userState)
        {
            return null;
        }
        #endregion

        #region IMobileSync Members

        public IAsyncTask Save(SyncCompletedHandler callback, object userState)
        {
            throw new NotImplementedException();
        }

        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler callback, object userState)
        {
            throw new NotImplementedException();
        }

        private void OnSaveContacts(object sender, SyncCompletedEventArgs args)
        {
            // Only an OK result moves the state to Loaded; other results leave it as it was.
            if (args.Result == SyncResult.OK)
            {
                syncState = SyncState.Loaded;
            }
        }
        #endregion

        #region IContactList

        public IContact FindByNumber(string number)
        {
            // Contacts are checked in list order, and each of their numbers in turn. The first
            // contact with a number that PhoneNumberUtils.compare accepts is returned, or null
            // otherwise.
            foreach (Contact contact in this)
            {
                foreach (var phoneNumber in contact.PhoneNumbers)
                {
                    if (PhoneNumberUtils.compare(phoneNumber.Value, number, false))
                    {
                        return contact;
                    }
                }
            }
            return null;
        }

        public string GetContactNameByNumber(string number)
        {
            foreach (Contact contact in this)
            {
                foreach (var phoneNumber in contact.PhoneNumbers)
                {
                    // Uses the same match rule as FindByNumber but returns the matched contact's
                    // FullName.
                    if (PhoneNumberUtils.compare(phoneNumber.Value, number, false))
                    {
                        return contact.FullName;
                    }
                }
            }
            return null;
        }

        #endregion

        IContact IContactList.Find(int id)
        {
            return Find(id);
        }

        public Contact Find(int id)
        {
            foreach (Contact item in this)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }

            return null;
        }
        public IContact Add()
        {
            Contact item = new Contact(owner);
            randomId = (new Random(randomId)).Next();
            item.Id = randomId; //由于CID和Serverid都可能变化，所以需要有一个自己的ID

            this.Add(item);
            return item;
        }

        public IContact Add(string givenName, string middleName, string familyName)
        {
            // The contact already has its id and is in the list before the name parts are
            // assigned.
            IContact contact = Add();
            contact.GivenName = givenName;
            contact.MiddleName = middleName;
            contact.FamilyName = familyName;
            return contact;
        }

        #region IMobileListSync Members

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.AsyncCallbackAndPooling; }
        }
        #endregion

        #region IMobileSync Members

        public SyncState SyncState
        {
            get
            {
                return syncState;
            }
            internal set
            {
                syncState = value;
            }
        }
        #endregion

        #region IMobileReadSync Members

        public MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.Synchronous | MobileSyncSupports.Asynchronous; }
        }

        #endregion
    }
}
