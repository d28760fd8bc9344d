using System.Collections.Generic;
using DORLAVIO.Ctrls;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;

namespace TunesGo
{
    /// <summary>Base of the program's pages and composite controls; holds the phone they show.</summary>
    public class BasePage : GUserControl
    {
        protected IMobileDevice device;

        /// <summary>The SyncVersion of the device data the page last showed.</summary>
        protected int syncVersion;

        /// <summary>A page starts on the phone the program shows (a photo page finds its album by it at once).</summary>
        public BasePage()
        {
            device = MainForm.CurrentDevice;
        }

        public virtual IMobileDevice Device
        {
            get { return device; }
            set
            {
                device = value;
                DeviceChangedHander();
            }
        }

        public int SyncVersion
        {
            get { return syncVersion; }
            set { syncVersion = value; }
        }

        /// <summary>Called when Device is set.</summary>
        protected virtual void DeviceChangedHander()
        {
        }

        /// <summary>Lays the docked controls out again.</summary>
        protected void DockControls()
        {
            PerformLayout();
        }

        /// <summary>The other connected phones whose photos can be written to.</summary>
        protected List<IMobileDevice> OtherUsablePhotoDevices()
        {
            List<IMobileDevice> devices = new List<IMobileDevice>();
            foreach (IMobileDevice dev in DeviceManager.Devices.ToArray())
            {
                if (dev != device && dev.Connection.Status == DeviceConnectionStatus.Connected && dev.PhotoManager != null)
                    devices.Add(dev);
            }
            return devices;
        }
    }
}
