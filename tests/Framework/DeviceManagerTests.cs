using System;
using System.Collections.Generic;
using System.Drawing;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.Connection;
using ZALRELIN.Device.Management;

namespace ZALRELIN.Tests.Framework
{
    // DeviceManager is one for the process: its tests run one at a time.
    [Collection("DeviceManager")]
    public class DeviceManagerTests
    {
        [Fact]
        public void ScanReportsDevicesThatComeAndGo()
        {
            PluggedDevice phone = new PluggedDevice();
            List<IMobileDevice> inserted = new List<IMobileDevice>();
            List<IMobileDevice> removed = new List<IMobileDevice>();
            DeviceListChangedEventHandler onInserted = inserted.Add;
            DeviceListChangedEventHandler onRemoved = removed.Add;
            DeviceManager.RegisterDeviceSource(() => new IMobileDevice[] { phone });
            DeviceManager.DeviceInserted += onInserted;
            DeviceManager.DeviceRemoved += onRemoved;
            try
            {
                Assert.True(DeviceManager.ScanDevices(true, null, null).WaitDone());
                Assert.Equal(new IMobileDevice[] { phone }, inserted);
                Assert.Contains(phone, DeviceManager.Devices);

                // A second scan with nothing changed reports nothing again.
                DeviceManager.ScanDevices(true, null, null);
                Assert.Single(inserted);
                Assert.Empty(removed);

                phone.Plugged = false;
                DeviceManager.ScanDevices(true, null, null);
                Assert.Equal(new IMobileDevice[] { phone }, removed);
                Assert.DoesNotContain(phone, DeviceManager.Devices);
            }
            finally
            {
                DeviceManager.DeviceInserted -= onInserted;
                DeviceManager.DeviceRemoved -= onRemoved;
                phone.Plugged = false;
            }
        }

        private class PluggedConnection : VirtualDeviceConnection
        {
            private readonly PluggedDevice device;

            public PluggedConnection(PluggedDevice device)
                : base(null, DeviceConnectionMode.Virtual)
            {
                this.device = device;
            }

            public override DeviceConnectPrepareStatus ConnectPrepareCheck()
            {
                return device.Plugged ? DeviceConnectPrepareStatus.Connect : DeviceConnectPrepareStatus.NoDevice;
            }

            protected override bool DoConnect(IAsyncTaskExecution task, DeviceConnectionToStatus toStatus, IntPtr wndOwner, ConnectionOptions options)
            {
                return device.Plugged;
            }

            protected override bool DoWaitReady(IAsyncTaskExecution task, WaitReadyState expectState, IntPtr wndOwner, ConnectionOptions options)
            {
                return device.Plugged;
            }
        }

        private class PluggedDevice : IMobileDevice
        {
            public PluggedDevice()
            {
                Plugged = true;
                Connection = new PluggedConnection(this);
            }

            public bool Plugged { get; set; }

            public IDeviceConnection Connection { get; private set; }

            public IDeviceInfo DeviceInfo => null;
            public DeviceCapacitabilities Capacitabilities => DeviceCapacitabilities.None;
            public bool IsStorageExists => false;
            public IStorageSpaceInfos StorageInfos => null;
            public IDataStatistics Statistics => null;
            public IDeviceSettings Settings => null;
            public IDaemonManager DaemonManager => null;
            public IFileManager FileManager => null;
            public IContactManager ContactManager => null;
            public ISmsManager SmsManager => null;
            public ICallManager CallManager => null;
            public IBlockedListManager BlockedListManager => null;
            public ICalendarManager CalendarManager => null;
            public INotesManager NotesManager => null;
            public IReminderManager ReminderManager => null;
            public IAlarmClockManager AlarmManager => null;
            public IBrowserMarkManager BrowserMarkManager => null;
            public IBrowserHistoryManager BrowserHistoryManager => null;
            public IPhotoManager PhotoManager => null;
            public IMusicManager MusicManager => null;
            public IVideoManager VideoManager => null;
            public IMediaLibManager MediaManager => null;
            public IRingtoneManager RingtoneManager => null;
            public IRecordingManager RecordingManager => null;
            public IVoicemailManager VoicemailManager => null;
            public IAppManager AppManager => null;
            public IAppListManager AppListManager => null;
            public IAppDocumentManager AppDocumentManager => null;
            public IWhatsappManager WhatsappManager => null;
            public IWeChatManager WeChatManager => null;
            public Bitmap GetScreenshot() => null;
            public void Dispose() { }
        }
    }
}
