using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace ZALRELIN.Device.Management
{
    /// <summary>
    /// The devices plugged in now. Device sources report the devices they know, the same object
    /// for the same device every time; a device is present while a source reports it and its
    /// connection finds it (ConnectPrepareCheck is not NoDevice). Each scan adds the new ones to
    /// Devices and raises DeviceInserted, and drops the ones no longer present, ends their
    /// connections as a pulled cable does, and raises DeviceRemoved.
    /// </summary>
    public static class DeviceManager
    {
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVNODES_CHANGED = 0x0007;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        private static readonly List<IMobileDevice> devices = new List<IMobileDevice>();
        private static readonly List<Func<IEnumerable<IMobileDevice>>> sources = new List<Func<IEnumerable<IMobileDevice>>>();
        private static readonly object scanLock = new object();
        private static Timer usbTimer;

        public static event DeviceListChangedEventHandler DeviceInserted;

        public static event DeviceListChangedEventHandler DeviceRemoved;

        public static List<IMobileDevice> Devices
        {
            get { return devices; }
        }

        /// <summary>
        /// Set once CloseAllDevice has run: connection results that arrive later are ignored.
        /// </summary>
        public static bool IsClosedAlldevice { get; private set; }

        /// <summary>
        /// Adds a source of devices; what it reports joins Devices at the next scan.
        /// </summary>
        public static void RegisterDeviceSource(Func<IEnumerable<IMobileDevice>> source)
        {
            lock (sources)
            {
                sources.Add(source);
            }
        }

        /// <summary>
        /// Asks every source for its devices and brings Devices up to date. With wait the scan is
        /// done before this returns, else it runs as a task.
        /// </summary>
        public static IAsyncTask ScanDevices(bool wait, SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask(OnScanDevices, null, completed, userState);
            task.Start();
            if (wait)
            {
                task.WaitDone();
            }
            return task;
        }

        /// <summary>
        /// No device-change message comes on this machine, where the stand-in phones' folders are
        /// the USB: from now on the scan that message starts runs every two seconds, and notices
        /// a phone whose folder came or went. Once started, later calls change nothing.
        /// </summary>
        public static void RegisterUSBDevicesNotify(HandleRef window)
        {
            if (usbTimer == null)
            {
                usbTimer = new Timer(delegate { if (!IsClosedAlldevice) ScanDevices(true, null, null); }, null, 2000, 2000);
            }
        }

        /// <summary>
        /// A device arriving or leaving starts a scan.
        /// </summary>
        public static void WmDeviceChange(int msg, IntPtr wParam, IntPtr lParam)
        {
            if (msg != WM_DEVICECHANGE)
            {
                return;
            }
            int change = wParam.ToInt32();
            if (change == DBT_DEVICEARRIVAL || change == DBT_DEVICEREMOVECOMPLETE || change == DBT_DEVNODES_CHANGED)
            {
                ScanDevices(false, null, null);
            }
        }

        /// <summary>
        /// Disconnects and disposes every device and empties Devices, raising DeviceRemoved for
        /// each when notify is set.
        /// </summary>
        public static void CloseAllDevice(bool notify)
        {
            IMobileDevice[] closing;
            lock (scanLock)
            {
                IsClosedAlldevice = true;
                closing = devices.ToArray();
                devices.Clear();
            }
            foreach (IMobileDevice device in closing)
            {
                device.Connection.DisConnect(null, null).WaitDone();
                device.Dispose();
                if (notify)
                {
                    OnDeviceRemoved(device);
                }
            }
        }

        private static bool OnScanDevices(AsyncTask task, object userState)
        {
            List<IMobileDevice> present = new List<IMobileDevice>();
            lock (sources)
            {
                foreach (Func<IEnumerable<IMobileDevice>> source in sources)
                {
                    foreach (IMobileDevice device in source())
                    {
                        if (device.Connection.ConnectPrepareCheck() != DeviceConnectPrepareStatus.NoDevice)
                        {
                            present.Add(device);
                        }
                    }
                }
            }

            List<IMobileDevice> removed = new List<IMobileDevice>();
            List<IMobileDevice> inserted = new List<IMobileDevice>();
            lock (scanLock)
            {
                foreach (IMobileDevice device in devices)
                {
                    if (!present.Contains(device))
                    {
                        removed.Add(device);
                    }
                }
                foreach (IMobileDevice device in removed)
                {
                    devices.Remove(device);
                }
                foreach (IMobileDevice device in present)
                {
                    if (!devices.Contains(device) && !inserted.Contains(device))
                    {
                        inserted.Add(device);
                    }
                }
                devices.AddRange(inserted);
            }

            foreach (IMobileDevice device in removed)
            {
                device.Connection.DisConnect(null, null).WaitDone();
                OnDeviceRemoved(device);
            }
            foreach (IMobileDevice device in inserted)
            {
                OnDeviceInserted(device);
            }
            return true;
        }

        private static void OnDeviceInserted(IMobileDevice device)
        {
            DeviceListChangedEventHandler handler = DeviceInserted;
            if (handler != null)
            {
                handler(device);
            }
        }

        private static void OnDeviceRemoved(IMobileDevice device)
        {
            DeviceListChangedEventHandler handler = DeviceRemoved;
            if (handler != null)
            {
                handler(device);
            }
        }
    }
}
