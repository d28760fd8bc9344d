using System;
using System.IO;
using ZALRELIN.Device.Connection;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>
    /// The connection to an archive. A new one, not written yet, is ready at once for a backup to
    /// be written to it; an existing one connects when it is an archive (has its DeviceInfo.xml).
    /// </summary>
    internal class ArchiveConnection : VirtualDeviceConnection
    {
        private readonly ArchiveDevice device;

        public ArchiveConnection(ArchiveDevice device, ArchiveBaseInfo baseInfo)
            : base(baseInfo, DeviceConnectionMode.Virtual | DeviceConnectionMode.Read | DeviceConnectionMode.Write)
        {
            this.device = device;
            baseInfo.Device = device;
            if (!File.Exists(baseInfo.Path) && !Directory.Exists(baseInfo.Path))
            {
                this.Status = DeviceConnectionStatus.Connected;
            }
        }

        public override DeviceConnectPrepareStatus ConnectPrepareCheck()
        {
            return BackupFileInfo.IsBackup(((IBackupDeviceBaseInfo)this.DeviceInfo).Path) ? DeviceConnectPrepareStatus.Connect : DeviceConnectPrepareStatus.NoDevice;
        }

        protected override bool DoConnect(IAsyncTaskExecution task, DeviceConnectionToStatus toStatus, IntPtr wndOwner, ConnectionOptions options)
        {
            bool success = this.IsOnline || (this.ConnectPrepareCheck() != DeviceConnectPrepareStatus.NoDevice && File.Exists(this.device.GetDataFile(ArchiveDevice.DeviceInfoFileName)));
            this.Status = success ? DeviceConnectionStatus.Connected : DeviceConnectionStatus.Failed;
            if (success)
            {
                this.OnConnected(EventArgs.Empty);
            }
            this.OnEndConnected(new DeviceConnectingEventArgs(task, this.Status, false));
            return success;
        }

        protected override bool DoWaitReady(IAsyncTaskExecution task, WaitReadyState expectState, IntPtr wndOwner, ConnectionOptions options)
        {
            return this.IsOnline;
        }
    }
}
