/*
 * Loads the app entries of a read-only folder backup from the binary app list file in the device
 * folder and keeps them as AppItem objects. OnLoad clears the list, deserializes a dictionary of
 * string lists through AppListBinder, and turns each entry into an item. OnSave and Add throw, and
 * SyncSupports reports Read only. Find searches the loaded items, and IsInstalled looks for a file
 * in the folder.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System.Globalization;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.FolderBackup
{
    class AppItemList :ReadWriteSyncItemList<AppItem, IDeviceAppItem>, IAppItemList
    {
        AppManager owner;
        public AppItemList(AppManager owner)
        {
            this.owner = owner;
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            base.ListClear();
            // The list file name comes from AppManager.AppsListName; when the file is absent the
            // list stays empty and the load still returns true.
            string appsList = Path.Combine(owner.Device.Path, AppManager.AppsListName);
            if (File.Exists(appsList))
            {
                Dictionary<string, List<string>> dic = null;
                using (FileStream stream = new FileStream(appsList, FileMode.Open))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Binder = new AppListBinder();
                    dic = (Dictionary<string, List<string>>)bf.Deserialize(stream);
                }
                foreach (KeyValuePair<string, List<string>> pair in dic)
                {
                    // Only the file name part of the key is kept and joined to the device folder,
                    // so the item points into this backup whatever directory the key held.
                    string name = Path.GetFileName(pair.Key);
                    string baseFolder = Path.Combine(owner.Device.Path, name);
                    List<string> properties = pair.Value;
                    // Each value list must hold package name, version and version code in that
                    // order. A shorter list aborts the whole load, and a version code that is not
                    // an invariant-culture integer makes int.Parse throw.
                    if (properties.Count < 3)
                        throw new InvalidOperationException("App load, App Binary Format is error, the values length must lager than 3");
                    string packageName = properties[0];
                    string version = properties[1];
                    string versionCodeStr = properties[2];
                    int versionCode = int.Parse(versionCodeStr, System.Globalization.CultureInfo.InvariantCulture);
                    
                    AppItem item = new AppItem(owner, baseFolder, packageName, version, versionCode);
                    base.ListAdd(item);
                    item.AcceptChanges();
                }
            }
            return true;
        }

        public IDeviceAppItem Add(string path)
        {
            throw new NotSupportedException("Old BackupDevice is read Only");
        }

        public bool IsInstalled(IFileProvider source)
        {
            string fileName = IFileProviderHelper.GetFileName(source);
            if (string.IsNullOrEmpty(fileName))
                return false;

            // An item counts as installed when a file with the provider's file name exists
            // directly in the device folder; an empty or null name gives false.
            return File.Exists(Path.Combine(owner.Device.Path, fileName));
        }

        public IDeviceAppItem Find (string packageName)
        {
            IDeviceAppItem app = null;
            foreach (IDeviceAppItem item in this)
            {
                // The loop does not stop at a match, so when package names repeat, the last
                // matching item in enumeration order is returned; null if none match.
                if (item.PackageName == packageName)
                {
                    app = item;
                }
            }
            return app;
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            throw new NotSupportedException();
        }

        public override MobileSyncSupports SyncSupports
        {
            get
            {
                return MobileSyncSupports.Read;
            }
        }

        /// <summary>
        /// Limits deserialization to mscorlib string and generic collection types. Returning null
        /// lets the formatter resolve those types itself, while any other type name throws
        /// SerializationException and stops the load.
        /// </summary>
        internal sealed class AppListBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (assemblyName != null && assemblyName.StartsWith("mscorlib", StringComparison.Ordinal)
                    && typeName != null
                    && (typeName.StartsWith("System.String", StringComparison.Ordinal)
                        || typeName.StartsWith("System.Collections.Generic.", StringComparison.Ordinal)))
                {
                    return null;
                }
                throw new SerializationException("Unexpected type in app list: " + typeName);
            }
        }
    };
}
