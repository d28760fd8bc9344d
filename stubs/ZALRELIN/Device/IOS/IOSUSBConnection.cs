// Stand-in for the USB connection of an iPhone (usbmux/lockdown): the stand-in phone's own connection
// seen through it (status, services, shutdown), and the backup service's jobs: a custom backup of chosen
// kinds of content, and the restores of a backup folder onto the phone.
using System;

namespace ZALRELIN.Device.IOS
{
    public class IOSUSBConnection : Connection.DeviceConnection
    {
        private readonly IOSDevice device;

        public IOSUSBConnection(IOSDevice device)
            : base(device.Connection.DeviceInfo, device.Connection.Mode)
        {
            this.device = device;
            this.Status = device.Connection.Status;
        }

        /// <summary>The services are the phone connection's.</summary>
        public new void RemoveService(Type serviceType)
        {
            this.device.Connection.RemoveService(serviceType);
        }

        public override DeviceConnectPrepareStatus ConnectPrepareCheck()
        {
            return this.device.Connection.ConnectPrepareCheck();
        }

        protected override bool DoConnect(IAsyncTaskExecution task, DeviceConnectionToStatus toStatus, IntPtr wndOwner, ConnectionOptions options)
        {
            bool online = task.ExecuteTask(this.device.Connection.BeginConnect(toStatus, wndOwner, options));
            this.Status = this.device.Connection.Status;
            return online;
        }

        protected override bool DoWaitReady(IAsyncTaskExecution task, WaitReadyState expectState, IntPtr wndOwner, ConnectionOptions options)
        {
            bool ready = task.ExecuteTask(this.device.Connection.WaitReady(expectState, wndOwner, options));
            this.Status = this.device.Connection.Status;
            return ready;
        }

        protected override bool DoShutdown(IAsyncTaskExecution task, DeviceShutdownKind kind)
        {
            bool done = task.ExecuteTask(this.device.Connection.Shutdown(kind));
            this.Status = this.device.Connection.Status;
            return done;
        }

        /// <summary>A backup of the content chosen by AddContentFilter into the folder; it runs once started.</summary>
        public ICustomBackupTask CustomBackup(ExpectTaskState state, MutableDirectoryInfo backupDir, SyncCompletedHandler completed, object userState, bool encryptOff)
        {
            return new Protocols.CustomBackupTask(this.device.BaseDevice, backupDir.FullName, completed, userState);
        }

        /// <summary>Puts the files of the kinds back on the phone from the backup folder.</summary>
        public IAsyncTask CustomRestore(string backupDir, string password, Protocols.CustomContentTypes types, SyncCompletedHandler completed, object userState)
        {
            return Protocols.BackupService.Restore(this.device.BaseDevice, backupDir, types, completed, userState);
        }

        /// <summary>Restores the whole backup folder onto the phone.</summary>
        public IAsyncTask Restore(ExpectTaskState state, string backupDir, string password, SyncCompletedHandler completed, object userState)
        {
            return Protocols.BackupService.Restore(this.device.BaseDevice, backupDir, Protocols.BackupService.AllContent, completed, userState);
        }
    }
}
