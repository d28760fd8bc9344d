// Stand-in for the backup service's check before a restore: the phone is online (the stand-in phone has no
// Find My iPhone to turn off first).
namespace ZALRELIN.Device.IOS.Protocols
{
    public class RestoreCheckSaveTask : AsyncTask
    {
        private readonly AMDevice device;

        public RestoreCheckSaveTask(AMDevice device, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.device = device;
        }

        protected override bool OnWork(object workUserState)
        {
            if (this.device.Phone.Connection.IsOnline || this.ExecuteTask(this.device.Phone.Connection.BeginConnect()))
            {
                return true;
            }
            this.ErrorText = "The phone is not connected.";
            return false;
        }
    }
}
