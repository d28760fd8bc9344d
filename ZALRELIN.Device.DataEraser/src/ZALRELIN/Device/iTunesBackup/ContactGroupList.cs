using System;
using System.Data.SQLite;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The groups of the backup's address book.</summary>
    internal class ContactGroupList : BackupDBList<ContactGroup, IContactGroup>, IContactGroupList
    {
        public ContactGroupList(iTunesBackupDevice device)
            : base(device)
        {
        }

        protected override string DatabaseFile
        {
            get { return this.Device.BackupDirectoryInfo.ContactDBFullPath; }
        }

        public ContactGroup Find(int id)
        {
            foreach (ContactGroup group in this)
            {
                if (group.Id == id)
                {
                    return group;
                }
            }
            return null;
        }

        IContactGroup IContactGroupList.Find(int id)
        {
            return this.Find(id);
        }

        public IContactGroup Find(string name)
        {
            foreach (ContactGroup group in this)
            {
                if (group.Name == name)
                {
                    return group;
                }
            }
            return null;
        }

        /// <summary>A backup is not written group by group.</summary>
        public IContactGroup Add()
        {
            throw new NotSupportedException();
        }

        public IContactGroup Add(string name)
        {
            throw new NotSupportedException();
        }

        protected override void Read(SqliteHelper db)
        {
            foreach (ContactGroupRecord record in db.ExecuteDataList<ContactGroupRecord>(
                "select ROWID as Id, Name, ifnull(StoreID, 0) as StoreId from ABGroup order by ROWID"))
            {
                ContactGroup group = new ContactGroup(record);
                foreach (int member in db.ExecuteIntList("select member_id from ABGroupMembers where group_id = @id", new SQLiteParameter("@id", record.Id)))
                {
                    group.MemberIds.Add(member.ToString());
                }
                this.ListAdd(group);
            }
        }
    }
}
