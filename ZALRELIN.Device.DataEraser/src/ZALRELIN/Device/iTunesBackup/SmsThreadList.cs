using System.Collections.Generic;
using System.Data.SQLite;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The message threads of sms.db (iOS 6 and later: chat, message and their join tables).</summary>
    internal class SmsThreadList : BackupDBList<SmsThread, ISmsThread>, ISmsThreadList
    {
        public SmsThreadList(iTunesBackupDevice device)
            : base(device)
        {
        }

        protected override string DatabaseFile
        {
            get { return this.Device.BackupDirectoryInfo.SMSDBFullPath; }
        }

        IMsgThread IMobileList<IMsgThread>.this[int index]
        {
            get { return this[index]; }
        }

        bool IMobileList<IMsgThread>.Remove(IMsgThread item)
        {
            return this.Remove((ISmsThread)item);
        }

        public ISmsThread Find(string[] numbers)
        {
            foreach (SmsThread thread in this)
            {
                if (numbers != null && numbers.Length > 0 && System.Array.IndexOf(thread.Numbers, numbers[0]) >= 0)
                {
                    return thread;
                }
            }
            return null;
        }

        IMsgThread IMsgThreadList.Find(string[] numbers)
        {
            return this.Find(numbers);
        }

        public ISmsThread Find(int id)
        {
            foreach (SmsThread thread in this)
            {
                if (thread.Id == id)
                {
                    return thread;
                }
            }
            return null;
        }

        /// <summary>A backup is not written thread by thread.</summary>
        public ISmsThread Add(int id)
        {
            throw new System.NotSupportedException();
        }

        public ISmsThread Add(int id, string[] numbers, System.DateTime lastTime)
        {
            throw new System.NotSupportedException();
        }

        protected override void Read(SqliteHelper db)
        {
            foreach (SmsThreadRecord record in db.ExecuteDataList<SmsThreadRecord>(
                "select ROWID as Id, chat_identifier as Number, display_name as Name from chat order by ROWID"))
            {
                SmsThread thread = new SmsThread(this.Device, record);
                SQLiteParameter id = new SQLiteParameter("@id", record.Id);
                foreach (SmsRecord message in db.ExecuteDataList<SmsRecord>(
                    "select m.ROWID as Id, ifnull(h.id, '') as Number, m.text as Body, m.subject as Subject, m.date as Date, " +
                    "m.is_from_me as FromMe, m.is_read as IsRead from message m join chat_message_join j on j.message_id = m.ROWID " +
                    "left join handle h on h.ROWID = m.handle_id where j.chat_id = @id order by m.date", id))
                {
                    SmsItem item = new SmsItem(this.Device, message);
                    foreach (AttachmentRecord attachment in db.ExecuteDataList<AttachmentRecord>(
                        "select a.ROWID as Id, a.filename as Path, a.mime_type as MimeType, a.total_bytes as Size, a.transfer_name as Title, " +
                        "a.created_date as Date from attachment a join message_attachment_join j on j.attachment_id = a.ROWID where j.message_id = @id",
                        new SQLiteParameter("@id", message.Id)))
                    {
                        item.Attachments.ListAdd(new Attachment(this.Device, attachment));
                    }
                    thread.Items.ListAdd(item);
                }
                this.ListAdd(thread);
            }
        }
    }
}
