namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A conversation of a chat app in the backup (WhatsApp, Viber, Kik or Line). Its messages are not read.</summary>
    internal class ChatThread : DataItem<ChatThreadRecord>, IWhatsappThread, IViberThread, IKikThread, ILineThread
    {
        private readonly ChatItemList items;

        public ChatThread(iTunesBackupDevice device, ChatThreadRecord record)
            : base(record)
        {
            this.items = new ChatItemList(device);
        }

        public int Id
        {
            get { return this.Record.Id; }
        }

        public string UID
        {
            get { return this.Record.UID; }
        }

        public string ChatName
        {
            get { return string.IsNullOrEmpty(this.Record.Name) ? this.Record.UID : this.Record.Name; }
        }

        public IMsgItemList Items
        {
            get { return this.items; }
        }
    }
}
