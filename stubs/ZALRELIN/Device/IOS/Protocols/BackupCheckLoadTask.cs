// Stand-in for the backup service's check before a backup: the phone is online and keeps a backup to hand over.
using System.IO;

namespace ZALRELIN.Device.IOS.Protocols
{
    public class BackupCheckLoadTask : AsyncTask
    {
        private readonly AMDevice device;

        public BackupCheckLoadTask(AMDevice device)
            : base(null, null)
        {
            this.device = device;
        }

        protected override bool OnWork(object workUserState)
        {
            if (!this.device.Phone.Connection.IsOnline && !this.ExecuteTask(this.device.Phone.Connection.BeginConnect()))
            {
                this.ErrorText = "The phone is not connected.";
                return false;
            }
            if (!File.Exists(Path.Combine(this.device.BackupFolder, BackupService.ManifestFileName)))
            {
                this.ErrorText = "The phone has no backup to hand over.";
                return false;
            }
            return true;
        }
    }
}
