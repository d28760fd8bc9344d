/*
 * Keeps a contact manager's accounts in an in-memory list. ContactAccountList creates
 * ContactAccount objects and finds them by name. Its load and save steps do no work and report
 * success, so the list holds only what callers add. Each account is a plain set of values that can
 * be copied from another IContactAccount or cloned.
 */
namespace ZALRELIN.Device.BlackBerry
{
    using ZALRELIN.Device.Base;

    class ContactAccountList : ReadWriteSyncList<IContactAccount>, IContactAccountList
    {
        const string AccountListName = "Accounts.list";

        private ContactManager owner;

        #region Constructors

        internal ContactAccountList(ContactManager owner)
		{
			this.owner = owner;
		}

		#endregion

        #region Data

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return true;
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            return true;
        }

        /// <summary>
        /// Creates an account whose fields are all defaults (null name and type, zero sync, canAdd
        /// false) and appends it. Add(name) builds on this and then sets only the name.
        /// </summary>
        public ContactAccount Add()
        {
            var account = new ContactAccount();
            this.Add(account);
            return account;
        }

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

        /// <summary>
        /// Returns the first account whose name matches, ignoring case, or null when none matches.
        /// string.Compare treats two nulls as equal, so Find(null) returns the first account that
        /// has no name.
        /// </summary>
        public IContactAccount Find(string accountName)
        {
            foreach (var account in this)
            {
                if (string.Compare(account.Name, accountName, true) == 0)
                    return account;
            }
            return null;
        }

        #endregion
    }

    class ContactAccount : IContactAccount, IMobileAssignable
    {
        protected string name;
        protected string type;
        protected int sync;
        protected AccountKind kind;
        protected bool canAdd;

        #region Constructors

        public ContactAccount() { }

        public ContactAccount(string name, string type, AccountKind kind, bool canAdd)
        {
            this.name = name;
            this.type = type;
            this.kind = kind;
            this.canAdd = canAdd;
        }

        /// <summary>
        /// Copies name, type, kind and CanAdd from any IContactAccount but leaves sync as it was. A
        /// source of any other type is ignored without error.
        /// </summary>
        public void Assign(object src)
        {
            var acc = src as IContactAccount;
            if (acc != null)
            {
                this.name = acc.Name;
                this.type = acc.Type;
                this.kind = acc.Kind;
                this.canAdd = acc.CanAdd;
            }
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy. The fields are strings, an int, an enum and a
        /// bool, so the copy shares nothing that can be changed in place.
        /// </summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        #endregion

        #region Property

        public string Name { get { return name; } set { name = value; } }

        public string Type { get { return type; } set { type = value; } }

        public AccountKind Kind { get { return kind; } set { kind = value; } }

        public int Sync { get { return sync; } set { sync = value; } }

        public bool CanAdd { get { return this.canAdd; } set { this.canAdd = value; } }

        #endregion

    }
}
