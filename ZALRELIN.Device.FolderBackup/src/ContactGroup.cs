/*
 * Models the contact groups of a backup. ContactGroupList.OnLoad turns each Groups row of the
 * ContactManager's DataContext into a ContactGroup that keeps its stored Id, and Add hands out new
 * Ids above the highest one seen. ContactGroup keeps its fields in a ContactGroupRecord through
 * DeviceObject. It finds its members by scanning the owner's contacts for a group property with a
 * matching Id.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.FolderBackup.Data;
using ML = DORLAVIO.Localization.ML;
using LT = DORLAVIO.Logging.LogTracer;

namespace ZALRELIN.Device.FolderBackup
{
    /// <summary>
    /// 联系人群组列表
    /// </summary>
    class ContactGroupList : ReadWriteSyncItemList<ContactGroup, IContactGroup>, IContactGroupList
    {
        /// <summary>
        /// Groups loaded from the backup keep their stored Ids; maxId starts at zero and rises
        /// to the highest loaded Id and in Add, so ids from Add do not collide with loaded ones.
        /// </summary>
        ContactManager owner;
        private int maxId;

        public ContactGroupList(ContactManager owner)
        {
            this.owner = owner;
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            base.ListClear();
            ContactsDataSet dataContext = owner.DataContext;
            if (dataContext != null)
            {
                foreach (ContactsDataSet.GroupsRow groupRow in dataContext.Groups)
                {
                    ContactGroup group = new ContactGroup(this.owner);
                    group.Id = groupRow.Id;
                    maxId = Math.Max(maxId, groupRow.Id);
                    group.AccountName = groupRow.AccountName;
                    group.AccountType = groupRow.AccountType;
                    group.Name = groupRow.Name;
                    this.ListAdd(group);
                    group.AcceptChanges();
                }
            }
            return true;
        }

        public IContactGroup Add()
        {
            ContactGroup group = new ContactGroup(owner);
            // Pre-increment. With loaded Ids 3 and 7, maxId is 7, so the first Add gives 8 and the
            // next gives 9.
            group.Id = ++maxId;
            Add(group);

            return group;
        }

        /// <summary>
        /// 建立新创建的ContactGroup对象
        /// </summary>
        public IContactGroup Add(string name)
        {
            IContactGroup group = Add();
            // The name is set after Add, so the group is already in the list, with its new Id,
            // when it is renamed.
            group.Name = name;
            return group;
        }

        /// <summary>
        /// 根据Id查找项
        /// </summary>
        public IContactGroup Find(int id)
        {
            // A linear search that returns the first group with this Id, or null.
            foreach (IContactGroup item in this)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }
            return null;
        }
        public IContactGroup Find(string name)
        {
            foreach (IContactGroup item in this)
            {
                // An exact, case-sensitive comparison, so "Family" does not find "family".
                if (item.Name == name)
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


    class ContactGroup: DeviceObject<ContactGroupRecord>, IContactGroup
    {
        ContactManager owner;
        /// <summary>
        /// Stored on its own and not computed from Members. Nothing in this class updates it.
        /// </summary>
        int memberCount;

        public ContactGroup(ContactManager owner)
        {
            this.owner = owner;
        }

        #region IContactGroup 成员

        public string Name
        {
            get { return Record.Name; }
            set { Record.Name = value; }
        }

        public string Note
        {
            get { return Record.Note; }
            set { Record.Note = value; }
        }

        public int MemberCount
        {
            get { return memberCount; }
            set { memberCount = value; }
        }

        public ICollection<IContact> Members
        {
            get 
            {
                // Built fresh on each read by scanning every contact in owner.Contacts. The break
                // adds a contact only once, even if several of its group properties name this
                // group. Changing the returned list does not change any membership.
                int groupId = this.Id;
                List<IContact> members = new List<IContact>();
                foreach (Contact item in owner.Contacts)
                {
                    foreach (IContactGroupProperty groupProp in item.Groups)
                    {
                        if (groupProp.GroupId == groupId)
                        {
                            members.Add(item);
                            break;
                        }
                    }                    
                }
                return members;
                
            }
        }

        public int Id
        {
            get
            {
                return this.Record.Id;
            }
            set
            {
                this.Record.Id = value;
            }
        }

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
