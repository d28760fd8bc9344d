/*
 * Builds a local iTunes-style backup holding reset copies of chosen keychain, store and settings
 * files, then restores it to an iOS device. OnWork calls CreateResetSettingFiles first. That
 * method makes sure the backup folder exists, runs iOSResetFilesTask to place the reset files, and
 * writes the status, info and manifest plists. It then builds the Mbdb index from directory
 * records followed by file records. The restore starts only after all of this succeeds, and a
 * failed restore reboots the device. The cleariCloud flag, set through SetCleariCloudAccount
 * before the task runs, limits the records to keychain and iTunes store entries, and the device's
 * iOS version picks several records.
 */
using System;
using System.IO;

using ZALRELIN.Device.Speculation.FirmwareEraser;
using ZALRELIN.Device.DataEraser.Common;
using ZALRELIN.Device.IOS.iTunesBackup;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Common;
using ZALRELIN.Device.IOS;

namespace ZALRELIN.Device.DataEraser.FullWipe
{
    using Common = ZALRELIN.Common;
    /// <summary>
    /// The base class is given the same BackupPath wrapped as a MutableDirectoryInfo, so
    /// localsource and the BackupPath string refer to one folder.
    /// </summary>
    class ResetSettingTask : MbdbBuildTask
    {
        WipeDevice owner;
        private string BackupPath;
        /// <summary>
        /// This is false by default; when true, the backup carries only keychain and iTunes store
        /// entries and leaves out the SpringBoard, preferences, mail and other HomeDomain paths.
        /// </summary>
        bool cleariCloud;
        public ResetSettingTask(WipeDevice owner, string BackupPath, SyncCompletedHandler completed, object userstate)
            : base(new MutableDirectoryInfo(BackupPath), completed, userstate)
        {
            this.owner = owner;
            this.BackupPath = BackupPath;
            cleariCloud = false;
        }

        /// <summary>
        /// Call this before the task runs, because the flag is read while the files and records are
        /// built.
        /// </summary>
        public void SetCleariCloudAccount(bool cleariCloud)
        {
            this.cleariCloud = cleariCloud;
        }

        protected override bool OnWork(object userstate)
        {
            bool ret = false;
            // The restore is requested only if every preparation step, through the Mbdb build,
            // returned true; otherwise OnWork returns false without contacting the restore
            // service.
            if (CreateResetSettingFiles())
            {
                Loger.WriteLine("Start Resotre resetting files : " + BackupPath, Common.LogLevel.Debug);
                IAsyncTask restore = owner.Device.IOSConnection.Restore(ExpectTaskState.ResetSetting, BackupPath, string.Empty, null, null);
                // The restore is given whatever weight the preparation steps left unused.
                ret = ExecuteTask(restore, RemainWeight);
                if (ret == false)
                {
                    // When the restore fails, the device is rebooted and the result stays false.
                    owner.Connection.Shutdown(DeviceShutdownKind.Reboot, null, null);
                }
            }

            return ret;
        }

        private bool CreateResetSettingFiles()
        {
            Loger.WriteLine("Start CreateResetSettingFiles", Common.LogLevel.Debug);

            try
            {
                Loger.WriteLine("Backup dir is : " + BackupPath, Common.LogLevel.Debug);
                // An existing folder is reused as it is, and a missing one is created.
                if (!Directory.Exists(BackupPath))
                {
                    Directory.CreateDirectory(BackupPath);
                }

                // The device's iOS version and the cleariCloud flag are passed to the task that
                // writes the reset files; the plist and Mbdb steps run only if that task succeeds.
                if (ExecuteTask(new iOSResetFilesTask(BackupPath,cleariCloud, owner.Device.BaseDevice.Info.ProductVersion, null, null), 0))
                {
                    BackupFileHelper.CreateStatusPlist(BackupPath, owner.Device, true);
                    BackupFileHelper.CrateBackupInfo(BackupPath, owner.Device);
                    BackupFileHelper.CreateManifestPlist(BackupPath, owner.Device, true);

                    // A failed iOSResetFilesTask, or any exception in these steps (which is
                    // logged), leads to the false return below.
                    return CreateResetSettingMbdb();
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("CreateResetSettingFiles failed: ", ex);
            }

            return false;
        }

        /// <summary>
        /// Directory records are added before file records, and then CreateMbdb(true) writes the
        /// index with a weight of 0.8.
        /// </summary>
        private bool CreateResetSettingMbdb()
        {
            CreateResetSettingDirNodes();
            CreateResetSettingFilesNodes();

            return ExecuteTask(CreateMbdb(true), 0.8);
        }

        /// <summary>
        /// The modes are POSIX values: 0x41ed is a directory with 0755 permissions, 0x41c0 is 0700
        /// and 0x41c9 is 0711.
        /// </summary>
        private void CreateResetSettingDirNodes()
        {
            // The KeychainDomain root and the iTunes store folder are added in every case.
            AddDirRecord("KeychainDomain", string.Empty, null, MbdbProtectionClass.NSFileProtectionComplete, 0x41ed);
            AddDirRecord("HomeDomain", "Library/com.apple.itunesstored", null, MbdbProtectionClass.NSFileProtectionComplete, 0x41ed);
            if(!cleariCloud)
            {
                AddDirRecord("MediaDomain", "Library", null, MbdbProtectionClass.NSFileProtectionComplete, 0x41ed);
                AddDirRecord("HomeDomain", "Library", null, MbdbProtectionClass.unProtected, 0x41c9);
                AddDirRecord("HomeDomain", "Library/Preferences", null, MbdbProtectionClass.NSFileProtectionComplete, 0x41ed);
                AddDirRecord("HomeDomain", "Library/SpringBoard", null, MbdbProtectionClass.NSFileProtectionComplete, 0x41ed);
                AddDirRecord("HomeDomain", "Library/Keyboard", null, MbdbProtectionClass.NSFileProtectionComplete, 0x41ed);
                AddDirRecord("HomeDomain", "Library/Mail", null, MbdbProtectionClass.NSFileProtectionComplete, 0x41ed);
                AddDirRecord("HomeDomain", "Library/AddressBook", null, MbdbProtectionClass.NSFileProtectionComplete, 0x41c0);
                AddDirRecord("HomeDomain", "Library/Accounts", null, MbdbProtectionClass.NSFileProtectionComplete, 0x41c0);
                AddDirRecord("HomeDomain", "Library/Voicemail", null, MbdbProtectionClass.NSFileProtectionComplete, 0x41c0);

                // Below iOS 7, Safari data is a HomeDomain folder; from iOS 7 on it is an app
                // domain. For example, 6.1 gets Library/Safari, and 8.0 gets
                // AppDomain-com.apple.mobilesafari with its root, Documents and Library folders.
                if (owner.Device.BaseDevice.Info.ProductVersion.Major < 7)
                {
                    AddDirRecord("HomeDomain", "Library/Safari", null, MbdbProtectionClass.NSFileProtectionComplete, 0x41ed);
                }
                else
                {
                    AddAppDir("AppDomain-com.apple.mobilesafari");
                }


                // The Notes group container record is added only for iOS 9 and later.
                if (owner.Device.BaseDevice.Info.ProductVersion.Major >= 9)
                {
                    AddDirRecord("AppDomainGroup-group.com.apple.notes", string.Empty, null, MbdbProtectionClass.unProtected, 0x41ed);
                }
            }
        }

        /// <summary>
        /// Adds the root, Documents and Library directory records for one app domain, all with the
        /// same protection and 0755 mode.
        /// </summary>
        private void AddAppDir(string appDomain)
        {
            AddDirRecord(appDomain, string.Empty, null, MbdbProtectionClass.NSFileProtectionComplete, 0x41ed);
            AddDirRecord(appDomain, "Documents", null, MbdbProtectionClass.NSFileProtectionComplete, 0x41ed);
            AddDirRecord(appDomain, "Library", null, MbdbProtectionClass.NSFileProtectionComplete, 0x41ed);
        }

        /// <summary>
        /// Each call pairs a device path with the key that AddResetFileRecord uses to find the
        /// file's contents in the backup folder; 0x81a4 marks a regular file with 0644 permissions
        /// and 0x8180 one with 0600.
        /// </summary>
        private void CreateResetSettingFilesNodes()
        {
            AMDevice sourcedevice = owner.Device.BaseDevice;
            string domain = "KeychainDomain";

            // This is a Version comparison, so 10.2.x still gets ocspcache.sqlite3, while 10.3 and
            // later do not.
            if (owner.Device.BaseDevice.Info.ProductVersion < new Version(10,3))
            {
                AddResetFileRecord(domain,
                    "ocspcache.sqlite3",
                    "f936b60c64de096db559922b70a23faa8db75dbd",
                    true,
                    MbdbProtectionClass.NSFileProtectionComplete,
                    0x8180);
            }

            AddResetFileRecord(domain,
                "TrustStore.sqlite3",
                 "61c8b15a0110ab17d1b7467c3a042eb1458426c6",
                 true,
                 MbdbProtectionClass.NSFileProtectionComplete,
                 0x81a4);


            // keychain-backup.plist uses NSFileProtectionNone, unlike the other keychain entries.
            AddResetFileRecord(domain,
                "keychain-backup.plist",
                "51a4616e576dd33cd2abadfea874eb8ff246bf0e",
                true,
                MbdbProtectionClass.NSFileProtectionNone,
                0x81a4);


            // These iTunes store databases are reset even when cleariCloud is true, matching the
            // store folder added in every case.
            domain = "HomeDomain";
            AddResetFileRecord(domain,
                "Library/com.apple.itunesstored/kvs.sqlitedb",
                "af0a461cff85322d0c029fedc42e7841ecbd5b9f",
                true,
                MbdbProtectionClass.NSFileProtectionComplete,
                0x81a4);

            AddResetFileRecord(domain,
                "Library/com.apple.itunesstored/itunesstored_private.sqlitedb",
                "80c42a429a2e9877c4972b1e1ae246efc55f9c3c",
                true,
                MbdbProtectionClass.NSFileProtectionComplete,
                0x81a4);

            AddResetFileRecord(domain,
                "Library/com.apple.itunesstored/itunesstored2.sqlitedb",
                "9143d986a77ab8cf5878e4e9ac80627477eb6674",
                true,
                MbdbProtectionClass.NSFileProtectionComplete,
                0x81a4);



            // These files are skipped under cleariCloud, in step with the folders skipped in
            // CreateResetSettingDirNodes.
            if (!cleariCloud)
            {
                AddResetFileRecord(domain,
                    "Library/SpringBoard/IconState.plist",
                    "aeacdfd9fadbbe56548a40e02b7685d324050e54",
                    true,
                    MbdbProtectionClass.NSFileProtectionComplete,
                    0x81a4);

                AddResetFileRecord(domain,
                   "Library/Preferences/com.apple.springboard.plist",
                   "662bc19b13aecef58a7e855d0316e4cf61e2642b",
                   true,
                   MbdbProtectionClass.NSFileProtectionComplete,
                   0x8180);

                AddResetFileRecord(domain,
                   "Library/Preferences/com.apple.identityservices.idstatuscache.plist",
                   "6b97989189901ceaa4e5be9b7f05fb584120e27b",
                   true,
                   MbdbProtectionClass.NSFileProtectionComplete,
                   0x8180);

                AddResetFileRecord(domain,
                    "Library/Preferences/com.apple.sharingd.plist",
                    "815ab78cab21a85cc9ee91940d27641469b957e1",
                    true,
                    MbdbProtectionClass.NSFileProtectionComplete,
                    0x8180);

                AddResetFileRecord(domain,
                  "Library/Preferences/com.apple.storebookkeeper.plist",
                  "f1f0076c51009841cc2597973e8354bbb5d3b954",
                  true,
                  MbdbProtectionClass.NSFileProtectionComplete,
                  0x8180);

                AddResetFileRecord(domain,
                    "Library/Preferences/com.apple.homesharing.plist",
                    "81a7fd347271f392db9ccc7bd9cc7e3c209366c5",
                    true,
                    MbdbProtectionClass.NSFileProtectionComplete,
                    0x8180);

                // Mail Recents is included only for major versions 6 through 10.
                if (sourcedevice.Info.ProductVersion.Major > 5 && sourcedevice.Info.ProductVersion.Major <= 10)
                {
                    AddResetFileRecord(domain,
                    "Library/Mail/Recents",
                    "75b12106910f0b106f64d72eb75397427884fd5a",
                    true,
                    MbdbProtectionClass.NSFileProtectionComplete,
                    0x81a4);
                }
            }
        }

        /// <summary>
        /// localsource is refreshed before the lookup so that files written since the last listing
        /// are seen. A missing file only logs an error and adds no record, so the Mbdb build goes
        /// on without it. For an added record, both the record's hash and a freshly computed SHA-1
        /// of the local file are logged so they can be compared.
        /// </summary>
        private void AddResetFileRecord(string domain, string devpath, string key, bool bHash, MbdbProtectionClass flag = MbdbProtectionClass.NSFileProtectionComplete, ushort mode = 0x81a4)
        {
            localsource.Refresh();
            IMutableFileInfo file = localsource.GetFile(GetBackupFilePath(key));

            if (file.Exists)
            {
                MBFileRecord record = AddFileRecord(domain, devpath, file, flag, bHash, mode);
                if(record != null)
                {
                    Loger.WriteLine(string.Format("Add Record Hash {0}:{1}, Hash is: ", record.Key, record.Path) + record.DataHash);
                    string hash = HashHelper.ComputeFileSHA1(GetLocalBackupFilePath(key), true);
                    Loger.WriteLine(string.Format("File hash is: {0}:{1}, Hash is: ", record.Key, record.Path) + hash);
                }
            }
            else
            {
                Loger.WriteLine("AddResetFileRecord failed: file not exist: " + devpath, Common.LogLevel.Error);
            }
        }
    }
}
