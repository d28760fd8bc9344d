namespace ZALRELIN.Device.iTunesBackup
{
    internal class CallManager : ICallManager
    {
        public CallManager(iTunesBackupDevice device)
        {
            this.CallLog = new CallItemList(device);
        }

        public ICallItemList CallLog { get; private set; }
    }
}
