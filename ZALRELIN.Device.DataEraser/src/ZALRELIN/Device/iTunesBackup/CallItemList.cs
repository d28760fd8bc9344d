using System;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The calls of the backup: CallHistory.storedata from iOS 8, call_history.db before.</summary>
    internal class CallItemList : BackupDBList<CallItem, ICallItem>, ICallItemList
    {
        public CallItemList(iTunesBackupDevice device)
            : base(device)
        {
        }

        private bool IsiOS8
        {
            get { return this.Device.Version.Major >= 8; }
        }

        protected override string DatabaseFile
        {
            get { return this.IsiOS8 ? this.Device.BackupDirectoryInfo.CalllogDBFullPath_iOS8 : this.Device.BackupDirectoryInfo.CalllogDBFullPath; }
        }

        public ICallItem Find(int id)
        {
            foreach (CallItem item in this)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>A backup is not written call by call.</summary>
        public ICallItem Add(string number, DateTime time, TimeSpan duration, CallType calltype)
        {
            throw new NotSupportedException();
        }

        protected override void Read(SqliteHelper db)
        {
            string sql = this.IsiOS8
                ? "select Z_PK as Id, ZADDRESS as Number, ZDATE as Date, ZDURATION as Duration, ZORIGINATED as Originated, ZANSWERED as Answered from ZCALLRECORD order by ZDATE"
                : "select ROWID as Id, address as Number, date as Date, duration as Duration, (flags & 1) as Originated, 1 as Answered from call order by date";
            foreach (CallRecord record in db.ExecuteDataList<CallRecord>(sql))
            {
                this.ListAdd(new CallItem(record, this.IsiOS8));
            }
        }
    }
}
