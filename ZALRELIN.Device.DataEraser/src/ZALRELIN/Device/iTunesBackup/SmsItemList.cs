using System;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The messages of one thread; they are read with the thread.</summary>
    internal class SmsItemList : BackupDBList<SmsItem, ISmsItem>, ISmsItemList
    {
        public SmsItemList(iTunesBackupDevice device)
            : base(device)
        {
        }

        protected override string DatabaseFile
        {
            get { return null; }
        }

        IMsgItem IMobileList<IMsgItem>.this[int index]
        {
            get { return this[index]; }
        }

        bool IMobileList<IMsgItem>.Remove(IMsgItem item)
        {
            return this.Remove((ISmsItem)item);
        }

        public ISmsItem Find(int id)
        {
            foreach (SmsItem item in this)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>A backup is not written message by message.</summary>
        public ISmsItem Add(SmsType smsType, string number, string body)
        {
            throw new NotSupportedException();
        }

        IMsgItem IMsgItemList.Add(string number, string body)
        {
            throw new NotSupportedException();
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return true;
        }

        protected override void Read(SqliteHelper db)
        {
        }
    }
}
