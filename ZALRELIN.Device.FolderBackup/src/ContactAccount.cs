/*
 * Holds the contact accounts read from a backup's ContactsDataSet. ContactAccountList.OnLoad
 * clears itself and builds one ContactAccount per Accounts row taken from its owner
 * ContactManager's DataContext. Add and Find serve callers, and OnSave throws because the list
 * cannot be written back. ContactAccount is a plain holder of values, and its Assign and Clone
 * copy its fields.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.FolderBackup.Data;
using LT = DORLAVIO.Logging.LogTracer;

namespace ZALRELIN.Device.FolderBackup
{
    /// <summary>
    /// 联系人帐号列表
    /// </summary>
    class ContactAccountList : ReadWriteSyncList<IContactAccount>, IContactAccountList
    {
        ContactManager owner;

        internal ContactAccountList(ContactManager owner)
        {
            this.owner = owner;
        }

        protected override bool OnLoad(AsyncTask task, object userState )
        {
            // Cleared first so a repeated load replaces the list rather than adding to it. If
            // DataContext is null the list stays empty and the load still reports success.
            this.Clear();
            ContactsDataSet dataContext = owner.DataContext;
            if (dataContext != null)
            {                
                foreach (ContactsDataSet.AccountsRow row in dataContext.Accounts.Rows)
                {
                    bool shouldSync = false;
                    // If reading ShouldSync throws, the account is treated as not synced instead
                    // of failing the whole load.
                    try
                    {
                        shouldSync = row.ShouldSync;
                    }
                    catch (Exception )
                    {
                        shouldSync = false ;                                            
                    }
                    // A synced row becomes a Sim account that cannot be added to. Any other row
                    // becomes a Phone account with CanAdd set to true.
                    ContactAccount account = new ContactAccount(row.Name, row.Type, shouldSync ? AccountKind.Sim : AccountKind.Phone, !shouldSync);
                    Add(account);
                }
            }
            
            return true ;
        }

        /// <summary>
        /// 增加帐号
        /// </summary>
        public ContactAccount Add()
        {
            // The new account has a null name and type until the caller sets them, but it is
            // already in the list.
            ContactAccount account = new ContactAccount();
            Add(account);

            return account;
        }
        /// <summary>
        /// The explicit interface member forwards to the public Add, so both paths create and add
        /// the same kind of object.
        /// </summary>
        IContactAccount IContactAccountList.Add()
        {
            return Add ();
        }

        public IContactAccount Add(string name)
        {
            ContactAccount account = Add();
            account.Name = name;
            return account;
        }

        /// <summary>
        /// 根据帐户名查找对象
        /// </summary>
        /// <param name="accountName"></param>
        public IContactAccount Find(string accountName)
        {            
            // Case-insensitive match on Name that returns the first hit, so "Work" finds an
            // account named "work". Returns null if none matches.
            foreach (IContactAccount item in (List<IContactAccount>)this)
            {
                if (string.Compare(item.Name, accountName, true) == 0)
                {
                    return item;
                }
            }
            return null;
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            // Saving is not supported, so this list can only be loaded.
            throw new NotSupportedException();
        }

        public override MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.SyncRecorded; }
        }
    }

    class ContactAccount : IContactAccount, IMobileAssignable
    {
        //定义Account.
        protected string name;
        protected string type;
        protected int sync;
        protected AccountKind kind;
        protected bool canAdd;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ContactAccount()
        { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="kind"></param>
        /// <param name="canAdd"></param>
        public ContactAccount(string name, string type, AccountKind kind, bool canAdd)
        {
            this.name = name;
            this.type = type;
            this.kind = kind;
            this.canAdd = canAdd;
        }

        /// <summary>
        /// 分配重置
        /// </summary>
        /// <param name="src"></param>
        public void Assign(object src)
        {
            IContactAccount account = src as IContactAccount;
            if (account != null)
            {
                // Copies name, type, kind and canAdd but leaves sync unchanged. A src that is not
                // an IContactAccount leaves this object untouched.
                this.name = account.Name;
                this.type = account.Type;
                this.kind = account.Kind;
                this.canAdd = account.CanAdd;
            }
        }

        public virtual object Clone()
        {
            // A shallow copy that includes sync, unlike Assign.
            return MemberwiseClone();
        }

        /// <summary>
        /// 帐号名
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// 帐号类型，不设置的为：“”
        /// </summary>
        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// 帐号类型
        /// </summary>
        public AccountKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        /// <summary>
        /// 帐号是否可以同步
        /// </summary>
        public int Sync
        {
            get { return sync; }
            set { sync = value; }
        }

        /// <summary>
        /// 帐号是否可以添加
        /// </summary>
        public bool CanAdd
        {
            get { return canAdd; }
            set { canAdd = value; }
        }
    }
}
