// Stand-in for the USB connection to a phone (usbmux/lockdown pairing or adb): the stand-in phone is there
// while its folder is, trusts this computer at once and connects without asking anything on its screen.
using System;
using System.IO;
using ZALRELIN.Device.Backup.Archive;

namespace ZALRELIN.Device.Connection
{
    public class PhoneConnection : DeviceConnection
    {
        private readonly ArchiveDevice phone;

        public PhoneConnection(ArchiveDevice phone)
            : base(new PhoneBaseInfo(phone, phone.Folder), DeviceConnectionMode.USB | DeviceConnectionMode.Read | DeviceConnectionMode.Write)
        {
            this.phone = phone;
        }

        private bool Plugged
        {
            get { return File.Exists(this.phone.GetDataFile(ArchiveDevice.DeviceInfoFileName)); }
        }

        /// <summary>NoDevice once the folder is gone: a phone online then is unplugged.</summary>
        public override DeviceConnectPrepareStatus ConnectPrepareCheck()
        {
            if (this.Plugged)
            {
                return DeviceConnectPrepareStatus.Connect;
            }
            this.DoDisConnect(null);
            return DeviceConnectPrepareStatus.NoDevice;
        }

        /// <summary>Goes through the steps the connection pages show: initializing, then connected.</summary>
        protected override bool DoConnect(IAsyncTaskExecution task, DeviceConnectionToStatus toStatus, IntPtr wndOwner, ConnectionOptions options)
        {
            if (!this.IsOnline)
            {
                this.Status = DeviceConnectionStatus.Connecting;
                this.OnConnectStepChanged(new ConnectionStepChangedEventArgs(ConnectionStep.StartIntialize));
                // A phone takes a moment to answer: the program asks again while a new phone's page opens.
                System.Threading.Thread.Sleep(250);
                this.Status = this.Plugged ? DeviceConnectionStatus.Connected : DeviceConnectionStatus.Failed;
                if (this.IsOnline)
                {
                    this.OnConnected(EventArgs.Empty);
                }
            }
            this.OnEndConnected(new DeviceConnectingEventArgs(task, this.Status, false));
            return this.IsOnline;
        }

        protected override bool DoWaitReady(IAsyncTaskExecution task, WaitReadyState expectState, IntPtr wndOwner, ConnectionOptions options)
        {
            return this.IsOnline || this.DoConnect(task, DeviceConnectionToStatus.Connected, wndOwner, options);
        }

        /// <summary>A restart goes offline and connects again; the phone cannot be put into recovery.</summary>
        protected override bool DoShutdown(IAsyncTaskExecution task, DeviceShutdownKind kind)
        {
            if (kind == DeviceShutdownKind.ShutdownRecovery)
            {
                return false;
            }
            this.DoDisConnect(task);
            return this.DoConnect(task, DeviceConnectionToStatus.Connected, IntPtr.Zero, ConnectionOptions.None);
        }
    }
}
