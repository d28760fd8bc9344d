/*
 * Builds the app list by scanning the device's backup folder for package files and turning each
 * one into an AppItem. OnLoad clears the list and collects every .apk under the APPLICATION
 * subfolder, searching all subfolders. Each item is named from the backup history's application
 * entries when a matching id is found, and from the file name otherwise. Saving does nothing and
 * adding by file name throws, while Find looks items up by package name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Quavilor.Serialization;

namespace ZALRELIN.Device.Quavilor
{
    internal class AppItemList : ReadWriteSyncItemList<AppItem, IDeviceAppItem>, IAppItemList
    {
        private AppManager owner;

        public AppItemList(AppManager owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Nothing is written back; the call just reports success.
        /// </summary>
        protected override bool OnSave(AsyncTask task, object userState)
        {
            return true;
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            // Clearing first means a reload replaces the list rather than appending to it.
            this.ListClear();
            // With no APPLICATION folder the list stays empty but is still marked Synchronized
            // below.
            string path = Path.Combine(this.owner.Device.BackupFilePath, "APPLICATION");
            if (Directory.Exists(path))
            {
                this.syncState = SyncState.Synchronizing;
                List<string> appFiles = this.GetAppFiles(path);
                if (appFiles.Count > 0)
                {
                    // Ids are given in scan order from zero, so three files get ids 0, 1 and 2,
                    // and they restart at zero on each load.
                    int id = 0;
                    foreach (string file in appFiles)
                    {
                        FileInfo info = new FileInfo(file);
                        AppRecord appRecord = new AppRecord();
                        // The file name with its extension is matched against ApplicationID.
                        // Without a match, the name without its extension is used (app.apk gives
                        // app) and Version stays unset.
                        BackupConnection.BnRApplicationInfo appInfo = GetAppInfo(this.owner.Device.Connection.BatchInfo, info.Name);
                        if (appInfo != null)
                        {
                            appRecord.DisplayName = appInfo.ApplicationName;
                            appRecord.Version = appInfo.ApplicationVersion;
                        }
                        else
                        {
                            appRecord.DisplayName = Path.GetFileNameWithoutExtension(info.FullName);
                        }
                        appRecord.Extension = info.Extension;
                        appRecord.FileName = info.Name;
                        // Both sizes are the package file's length in bytes. The package name is
                        // the file name too, extension included.
                        appRecord.CacheSize = info.Length;
                        appRecord.DataSize = info.Length;
                        appRecord.PackageName = info.Name;
                        appRecord.IsSystem = false;
                        appRecord.Path = file;
                        // An empty map keeps Permissions non-null for callers such as
                        // AppItem.Assign, which copies it.
                        appRecord.Permissions = new Dictionary<string, string>();
                        appRecord.Id = id++;
                        this.Add(new AppItem(this.owner, appRecord));
                    }
                }
            }

            this.syncState = SyncState.Synchronized;
            return true;
        }

        private BackupConnection.BnRApplicationInfo GetAppInfo(BackupConnection.BatchInfomationItem batchInfo, string fileName)
        {
            // Walks the history tree from ItemsInfo through each BatchInformation and AppInfoList
            // down to the application entries. It returns the first entry whose ApplicationID
            // equals the file name; a null history or no match gives null.
            if (batchInfo != null && batchInfo.ItemsInfo != null && batchInfo.ItemsInfo.Datas.Length > 0)
            {
                foreach (BackupConnection.BatchInformation item in batchInfo.ItemsInfo.Datas)
                {
                    if (item.Datas.Length > 0)
                    {
                        foreach (BackupConnection.AppInfoList appInfoList in item.Datas)
                        {
                            if (appInfoList.Datas.Length > 0)
                            {
                                foreach (BackupConnection.BnRApplicationInfo info in appInfoList.Datas)
                                {
                                    if (info.ApplicationID == fileName)
                                    {
                                        return info;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The scan goes depth first, so a folder's own files come before those in its subfolders.
        /// The extension test is exact and case-sensitive, so a file ending in .APK is skipped.
        /// </summary>
        private List<string> GetAppFiles(string directory)
        {
            List<string> result = new List<string>();
            string[] files = Directory.GetFiles(directory);
            if (files.Length > 0)
            {
                foreach (string file in files)
                {
                    if (Path.GetExtension(file) == ".apk")
                    {
                        result.Add(file);
                    }
                }
            }
            string[] dirs = Directory.GetDirectories(directory);
            if (dirs.Length > 0)
            {
                foreach (string dir in dirs)
                {
                    result.AddRange(this.GetAppFiles(dir));
                }
            }
            return result;
        }


        #region IAppItemList Members

        public IDeviceAppItem Add(string destFileName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Always false: no source is ever reported as installed.
        /// </summary>
        public bool IsInstalled(IFileProvider source)
        {
            return false;
        }

        /// <summary>
        /// Package names are compared exactly. The loop does not stop at a hit, so with duplicate
        /// names the last match is returned, and it returns null when none match.
        /// </summary>
        public IDeviceAppItem Find(string packageName)
        {
            IDeviceAppItem item = null;
            foreach (IDeviceAppItem app in this)
            {
                if (app.PackageName == packageName)
                {
                    item = app;
                }
            }
            return item;
        }

        #endregion
    }
}
