using System;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A chat app's conversations in the backup.</summary>
    internal class ChatManager : IWhatsappManager
    {
        public ChatManager(iTunesBackupDevice device, Func<string> database, string query)
        {
            this.Threads = new ChatThreadList(device, database, query);
        }

        public IMsgThreadList Threads { get; private set; }
    }
}
