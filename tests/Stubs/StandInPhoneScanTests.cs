using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;

namespace ZALRELIN.Tests.Stubs
{
    // DeviceManager is one for the process: its tests run one at a time.
    [Collection("DeviceManager")]
    public class StandInPhoneScanTests
    {
        [Fact]
        public void ScanReportsThePhoneOfTheFolderSetting()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            List<IMobileDevice> inserted = new List<IMobileDevice>();
            DeviceListChangedEventHandler onInserted = inserted.Add;
            Environment.SetEnvironmentVariable(StandInPhones.SettingName, "ios=" + folder);
            DeviceManager.RegisterDeviceSource(StandInPhones.GetDevices);
            DeviceManager.DeviceInserted += onInserted;
            try
            {
                Assert.True(DeviceManager.ScanDevices(true, null, null).WaitDone());
                IMobileDevice phone = Assert.Single(inserted);
                Assert.Contains(phone, DeviceManager.Devices);
                Assert.True(phone.Connection.BeginConnect().WaitDone());
                Assert.True(phone.Connection.IsOnline);
                Assert.Equal(MobilePlatformID.iOS, phone.DeviceInfo.OSPlatform);
                Assert.Equal(Path.GetFileName(folder), phone.Connection.DeviceInfo.DisplayName);
                Assert.True(phone.StorageInfos.Card.Available > 0);
            }
            finally
            {
                DeviceManager.DeviceInserted -= onInserted;
                Environment.SetEnvironmentVariable(StandInPhones.SettingName, null);
                DeviceManager.ScanDevices(true, null, null);
                Directory.Delete(folder, true);
            }
        }
    }
}
