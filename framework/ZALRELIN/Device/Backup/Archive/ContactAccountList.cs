using System.Collections.Generic;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Backup.Archive
{
    internal class ContactAccountList : ReadWriteSyncList<ContactAccount>, IContactAccountList
    {
        private readonly ArchiveDevice device;

        public ContactAccountList(ArchiveDevice device)
        {
            this.device = device;
        }

        IContactAccount IContactAccountList.this[int index]
        {
            get { return this[index]; }
        }

        public IContactAccount Add()
        {
            ContactAccount account = new ContactAccount { CanAdd = true };
            this.Add(account);
            return account;
        }

        public IContactAccount Add(string name)
        {
            IContactAccount account = this.Add();
            account.Name = name;
            return account;
        }

        void IContactAccountList.Add(IContactAccount account)
        {
            ContactAccount added = new ContactAccount();
            added.Assign(account);
            this.Add(added);
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            List<ContactAccount> accounts = RecordFile.Read<ContactAccount>(this.device.GetDataFile("ContactAccounts.xml"));
            this.Clear();
            this.AddRange(accounts);
            return true;
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            lock (this.device.SyncRoot)
            {
                RecordFile.Write(this.device.GetDataFile("ContactAccounts.xml"), new List<ContactAccount>(this));
                this.device.IsChanged = true;
            }
            return true;
        }
    }
}
