/*
 * Describes a device backup stored in a folder, using the path held by a BackupDevice. Most
 * properties are auto-properties that Assign copies from another IDeviceInfo, while AddedTime and
 * ModifiedTime read the folder's name and file-system times on each access. Load wraps OnLoadWork
 * in an AsyncTask that derives DisplayName from the path, marks the state Completed and raises
 * Loaded. Save always throws, because such a backup is read-only.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data.OleDb;
using System.IO;

namespace ZALRELIN.Device.FolderBackup
{
    internal class DeviceInfo : IDeviceInfo
    {
        BackupDevice device;
        protected DeviceInfoDictionary dict = new DeviceInfoDictionary();
        public DeviceInfo(BackupDevice device)
        {
            this.device = device;
            // Model and Manufacturer start as empty strings, while the other string properties
            // start as null.
            this.Model = string.Empty;
            this.Manufacturer = string.Empty;
        }

        public void LoadBaseInfo(IDeviceBaseInfo baseInfo)
        {
        }
            
        public void Assign( object src )
        {
            IDeviceInfo info = src as IDeviceInfo;
            if (info != null)
            {
                // Id, PSN, MEID, SmallIcon, LargeIcon and Locale are not copied. OSPlatform is
                // assigned here, but its setter discards the value.
                DisplayName = info.DisplayName;
                CustomName = info.CustomName;
                Manufacturer = info.Manufacturer;
                Brand = info.Brand;
                Model = info.Model;
                Carrier = info.Carrier;
                PhoneNumber = info.PhoneNumber;
                SerialNumber = info.SerialNumber;
                WiFiAddress = info.WiFiAddress;
                IMEI = info.IMEI;
                IMSI = info.IMSI;
                OSPlatform = info.OSPlatform;
                OSVersion = info.OSVersion;
                OSVersionCode = info.OSVersionCode;
                FirmwareVersion = info.FirmwareVersion;
                ScreenSize = info.ScreenSize;
                Language = info.Language;
                Country = info.Country;
                Baseband = info.Baseband;
                Bootloader = info.Bootloader;
                BatteryLevel = info.BatteryLevel;
                HasRoot = info.HasRoot;
                TimeZone = info.TimeZone;
                // This object keeps its own dictionary instance and refills it entry by entry,
                // while the values themselves are shared with src.
                dict.Clear();
                foreach (KeyValuePair<string, object> for_element in info.DeviceInfoDict)
                {
                    dict[for_element.Key] = for_element.Value;
                }
            }
        }
        #region IDeviceInfo 成员

        public event BatteryNotifyEventHandler BatteryNotification
        {
            // Handlers added or removed here are neither stored nor raised.
            add
            {
            }
            remove
            {
            }
        }

        public BatteryStatus BatteryStatus
        {
            get;
            private set;
        }

        public Version OSVersionCode
        {
            get;
            set ;
        }

        public DateTime AddedTime
        {
            get
            {
                string path = device.Path;
                try
                {
                    // Expects the path to end in an underscore followed by a 14-digit stamp in
                    // yyyyMMddHHmmss form. With no underscore, pos is -1 and the whole path is
                    // parsed. Any parse failure falls back to the folder's creation time.
                    int pos = path.LastIndexOf("_");
                    return DateTime.ParseExact(path.Substring(pos + 1, path.Length - pos - 1), "yyyyMMddHHmmss", null );
                }
                catch
                {
                    return Directory.GetCreationTime(path);
                }

            }
        }

        public DateTime ModifiedTime
        {
            // Read from the file system on every access, so it follows later changes to the
            // folder.
            get { return Directory.GetLastWriteTime(device.Path); }
        }

        public string Id
        {
            get;
            set;
        }

        public string PSN
        {
            get;
            set ;
        }

        public string DisplayName
        {
            get;
            set ;
        }

        public string CustomName
        {
            get;
            set ;
        }

        public string Manufacturer
        {
            get;
            set;
        }

        public string Brand
        {
            get;
            set;
        }

        public string Model
        {
            get;
            set;
        }

        public string Carrier
        {
            get;
            set;
        }

        public string PhoneNumber
        {
            get;
            set ;
        }

        public string SerialNumber
        {
            get;
            set;
        }

        public string WiFiAddress
        {
            get;
            set;
        }

        public string IMEI
        {
            get;
            set;
        }

        public string MEID
        {
            get;
            set;
        }

        public string IMSI
        {
            get;
            set;
        }

        public MobilePlatformID OSPlatform
        {
            get
            {
                // Always reports Other, whatever was set.
                return MobilePlatformID.Other;
            }
            set
            {
            }
        }

        public string OSVersion
        {
            get;
            set;
        }

        public string FirmwareVersion
        {
            get;
            set;
        }

        public string SmallIcon
        {
            get;
            set ;
        }

        public string LargeIcon
        {
            get;
            set ;
        }

        public Size ScreenSize
        {
            get;
            set;
        }

        public string Language
        {
            get;
            set;
        }

        public string Country
        {
            get;
            set;
        }

        public MobileSyncSupports SyncSupports
        {
            get
            {
                // A fixed combination of flags: sync manually and after connecting.
                return MobileSyncSupports.SyncManual | MobileSyncSupports.SyncAfterConnected;
            }
        }

        public String Baseband
        {
            get;
            set;
        }

        public String Bootloader
        {
            get;
            set;
        }

        public event SyncCompletedHandler Loaded;

        public string BatteryLevel
        {
            get;
            set;
        }

        public bool HasRoot
        {
            get;
            set;
        }

        public string TimeZone
        {
            get;
            set;
        }

        public string Locale
        {
            get;
            set;
        }
        public IAsyncTask Load(SyncCompletedHandler callback, object userState)
        {
            // OnLoadWork becomes the task's work, and the caller's callback and userState go to
            // the task. The started task is returned to the caller.
            AsyncTask task = new AsyncTask( new AsyncTaskWorkCallback(OnLoadWork), null, callback, userState );
            task.Start();
            return task;
        }

        public IDeviceInfoDictionary DeviceInfoDict
        {
            get { return dict; }
        }

        private bool OnLoadWork(AsyncTask task, object userState)
        {
            string name = Path.GetFileNameWithoutExtension(device.Path);
            // For example, "Phone_A1" gives the DisplayName "Phone". A name with no underscore, or
            // with its only underscore at position 0, is kept whole.
            int pos = name.LastIndexOf("_");
            if (pos > 0)
            {
                DisplayName = name.Substring(0, pos);
            }
            else
            {
                DisplayName = Path.GetFileNameWithoutExtension(device.Path);
            }

            SyncState = SyncState.Completed;

            // Loaded is raised from inside the work callback, on whatever thread runs it, before
            // the method returns true.
            OnLoad(task.GetCompletedEventArgs(true));

            return true;
        }

        private void OnLoad(SyncCompletedEventArgs e)
        {
            // Copied to a local so that a handler removed on another thread between the null check
            // and the call cannot cause a null reference.
            SyncCompletedHandler handler = Loaded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler Changed;
        private void OnChanged(EventArgs e)
        {
            EventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public SyncState SyncState
        {
            get;
            private set;
        }

        public int SyncVersion
        {
            get;
            private set;
        }

        public IAsyncTask Save(SyncCompletedHandler callback, object userState)
        {
            // Always throws, because data from this backup can only be read.
            throw new InvalidOperationException("Old BackupDevice is Read Only" );
        }
        #endregion
    }
}
