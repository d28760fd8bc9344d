/*
 * Holds the contact accounts as a synchronizable list whose load and save hooks do no work and
 * report success. New accounts are created through Add and can be named afterwards, and Find looks
 * one up by name.
 */
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Quavilor.Serialization;


namespace ZALRELIN.Device.Quavilor
{
    class ContactAccountList : ReadWriteSyncList<IContactAccount>,IContactAccountList
    {
        private const string AccountListName = "Accounts.list";
        private ContactManager owner;

        internal ContactAccountList(ContactManager owner)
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
        /// Creates an account with no name, appends it to this list and returns it; the named
        /// overload builds on this one.
        /// </summary>
        public ContactAccount Add()
        {
            ContactAccount account = new ContactAccount();
            this.Add(account);
            return account;
        }

        #region IContactAccountList Members

        IContactAccount IContactAccountList.Add()
        {
            return this.Add();
        }

        public IContactAccount Add(string name)
        {
            ContactAccount account = this.Add();
            account.Name = name;
            return account;
        }

        public IContactAccount Find(string accountName)
        {
            foreach(IContactAccount a in this)
            {
                // Ignores case, so "Home" matches "home"; the first matching account wins, and
                // null comes back when none matches.
                if(string.Compare(a.Name, accountName, true) == 0)
                    return a;
            }
            return null;
        }

        #endregion
    }
}
