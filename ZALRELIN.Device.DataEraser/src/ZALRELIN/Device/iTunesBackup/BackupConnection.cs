using System;
using System.IO;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The connection to a backup folder: it is there while the folder is.</summary>
    internal class BackupConnection : Connection.VirtualDeviceConnection
    {
        private readonly BackupDirectoryInfo info;

        public BackupConnection(BackupDirectoryInfo info)
            : base(new BackupBaseInfo(info), DeviceConnectionMode.Backup | DeviceConnectionMode.Read | DeviceConnectionMode.Write)
        {
            this.info = info;
            this.Status = DeviceConnectionStatus.Connected;
        }

        public override DeviceConnectPrepareStatus ConnectPrepareCheck()
        {
            return Directory.Exists(this.info.FullName) ? DeviceConnectPrepareStatus.Connect : DeviceConnectPrepareStatus.NoDevice;
        }

        protected override bool DoConnect(IAsyncTaskExecution task, DeviceConnectionToStatus toStatus, IntPtr wndOwner, ConnectionOptions options)
        {
            this.Status = Directory.Exists(this.info.FullName) ? DeviceConnectionStatus.Connected : DeviceConnectionStatus.Failed;
            return this.IsOnline;
        }

        protected override bool DoWaitReady(IAsyncTaskExecution task, WaitReadyState expectState, IntPtr wndOwner, ConnectionOptions options)
        {
            return this.IsOnline;
        }
    }
}
