/*
 * Treats a backup folder on disk as a device connection. The constructor reads
 * backupHistoryInfo.xml from that folder, if present, into a tree of nested classes. AppItemList
 * uses that tree to name applications, and KiesVersion derives the backup format from it, which
 * CallItemList checks to choose how to parse call logs. Connecting runs the device info load task,
 * and the readiness checks only need the folder to exist.
 */
using System;
using System.IO;
using System.Xml;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Connection;
using ZALRELIN.Device.Quavilor.Serialization;
using ZALRELIN.Device.Quavilor.Utility;

namespace ZALRELIN.Device.Quavilor
{
    internal class BackupConnection : VirtualDeviceConnection
    {
        private QuavilorBackupDevice device;
        private string path;
        private BatchInfomationItem batchInfo;
        private KiesVersion kiesVersion;

        public BackupConnection(QuavilorBackupDevice device, string path)
            : base(null, DeviceConnectionMode.SerialDebug | DeviceConnectionMode.USB)
        {
            this.device = device;
            this.path = path;

            // Without the history file, batchInfo stays null, which KiesVersion reads as Kies1 and
            // GetAppInfo treats as no match.
            string xmlPath = System.IO.Path.Combine(path, "backupHistoryInfo.xml");
            if (File.Exists(xmlPath))
            {
                this.batchInfo = Utility.Utility.ParseXMLContent<BatchInfomationItem>(xmlPath);
            }
        }

        protected override bool DoConnect(IAsyncTaskExecution task, DeviceConnectionToStatus toStatus, IntPtr wndOwner, ConnectionOptions options)
        {
            // Connecting means loading device info from the backup. Status moves to Work only when
            // that task succeeds and otherwise stays as it was.
            bool result = task.ExecuteTask(this.device.DeviceInfo.GetLoadTask(null, null));
            if (result)
            {
                base.Status = DeviceConnectionStatus.Work;
            }
            task = null;
            return result;
        }

        public override DeviceConnectPrepareStatus ConnectPrepareCheck()
        {
            // Path validity is the only check: an existing folder reports both DriverOK and
            // BackupOK, and a missing one reports NoDevice.
            if (this.IsValidatedPath)
            {
                return DeviceConnectPrepareStatus.DriverOK | DeviceConnectPrepareStatus.BackupOK;
            }
            else
            {
                return DeviceConnectPrepareStatus.NoDevice;
            }
        }

        protected override bool DoWaitReady(IAsyncTaskExecution task, WaitReadyState expectState, IntPtr wndOwner, ConnectionOptions options)
        {
            // There is nothing to wait for, so readiness is reported at once.
            return true;
        }

        internal string Path
        {
            get
            {
                return this.path;
            }
        }

        internal bool IsValidatedPath
        {
            get
            {
                // Checked on every read, so a folder removed after construction is noticed.
                return Directory.Exists(this.path);
            }
        }

        public Quavilor.KiesVersion KiesVersion
        {
            get
            {
                // Computed on first use and cached in kiesVersion once set.
                if (this.kiesVersion == KiesVersion.Undefined)
                {
                    if (this.batchInfo != null && this.batchInfo.BundleInfo != null && !string.IsNullOrEmpty(this.batchInfo.BundleInfo.KiesVersion))
                    {
                        try
                        {
                            // Only the part before the first underscore is parsed, so "2.5.0_100"
                            // gives 2.5.0, which is above 1.0 and yields Kies3. A value of 1.0 or
                            // lower sets nothing, so the field stays Undefined and this check runs
                            // again on the next read.
                            if (new Version(this.batchInfo.BundleInfo.KiesVersion.Split('_')[0]) > new Version("1.0"))
                            {
                                this.kiesVersion = ZALRELIN.Device.Quavilor.KiesVersion.Kies3;
                            }
                        }
                        catch
                        {
                            // A string that Version cannot parse, such as one containing letters,
                            // falls back to Kies1.
                            this.kiesVersion = ZALRELIN.Device.Quavilor.KiesVersion.Kies1;
                        }
                    }
                    else
                    {
                        this.kiesVersion = ZALRELIN.Device.Quavilor.KiesVersion.Kies1;
                    }
                }
                return this.kiesVersion;
            }
        }

        public BatchInfomationItem BatchInfo
        {
            get
            {
                return this.batchInfo;
            }
        }

        /// <summary>
        /// Root of the parsed history: BundleInfo describes the backup as a whole, and ItemsInfo
        /// holds the entries for each item.
        /// </summary>
        [System.Reflection.Obfuscation]
        internal class BatchInfomationItem
        {
            public BundleInfo BundleInfo { get; set; }
            public ItemsInfo ItemsInfo { get; set; }
        }

        [System.Reflection.Obfuscation]
        internal class BundleInfo
        {
            public string FolderPath { get; set; }
            public string ModelName { get; set; }
            public string UserInputName { get; set; }
            public string SavedTime { get; set; }
            public string KiesVersion { get; set; }
            public string BnRIMEI { get; set; }
        }

        /// <summary>
        /// The nesting ItemsInfo, BatchInformation, AppInfoList, BnRApplicationInfo matches the
        /// levels that GetAppInfo in AppItemList walks through each level's Datas.
        /// </summary>
        [System.Reflection.Obfuscation]
        internal class ItemsInfo : ParseBase<BatchInformation>
        {
            public ItemsInfo(XmlNodeList nodes)
                : base(nodes)
            {
            }
        }

        [System.Reflection.Obfuscation]
        internal class BatchInformation : ParseBase<AppInfoList>
        {
            public BatchInformation(XmlNodeList nodes)
                : base(nodes)
            {
            }

            public BNRInformation BNRInformation { get; set; }
        }

        [System.Reflection.Obfuscation]
        internal class BNRInformation
        {
            public string BnRType { get; set; }
        }

        [System.Reflection.Obfuscation]
        internal class AppInfoList :ParseBase<BnRApplicationInfo>
        {
            public AppInfoList(XmlNodeList nodes)
                : base(nodes)
            {
            }
        }

        /// <summary>
        /// ApplicationID is compared with a package file name, extension included, to find an app's
        /// display name and version.
        /// </summary>
        [System.Reflection.Obfuscation]
        internal class BnRApplicationInfo
        {
            public string ApplicationName { get; set; }
            public string ApplicationVersion { get; set; }
            public string ApplicationID { get; set; }
        }
    }
}
