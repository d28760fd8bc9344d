using System;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The messages of a chat app's conversation; they are not read from the backup.</summary>
    internal class ChatItemList : BackupDBList<ChatItem, IMsgItem>, IMsgItemList
    {
        public ChatItemList(iTunesBackupDevice device)
            : base(device)
        {
        }

        protected override string DatabaseFile
        {
            get { return null; }
        }

        /// <summary>A backup is not written message by message.</summary>
        public IMsgItem Add(string number, string body)
        {
            throw new NotSupportedException();
        }

        protected override void Read(SqliteHelper db)
        {
        }
    }
}
