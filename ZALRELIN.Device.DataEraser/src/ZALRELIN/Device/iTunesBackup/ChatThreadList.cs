using System;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The conversations of a chat app's database in the backup, read by the given query (Id, Name, UID).</summary>
    internal class ChatThreadList : BackupDBList<ChatThread, IMsgThread>, IWhatsappThreadList
    {
        private readonly Func<string> database;
        private readonly string query;

        public ChatThreadList(iTunesBackupDevice device, Func<string> database, string query)
            : base(device)
        {
            this.database = database;
            this.query = query;
        }

        protected override string DatabaseFile
        {
            get { return this.database(); }
        }

        public IMsgThread Find(string[] numbers)
        {
            foreach (ChatThread thread in this)
            {
                if (numbers != null && Array.IndexOf(numbers, thread.UID) >= 0)
                {
                    return thread;
                }
            }
            return null;
        }

        protected override void Read(SqliteHelper db)
        {
            foreach (ChatThreadRecord record in db.ExecuteDataList<ChatThreadRecord>(this.query))
            {
                this.ListAdd(new ChatThread(this.Device, record));
            }
        }
    }
}
