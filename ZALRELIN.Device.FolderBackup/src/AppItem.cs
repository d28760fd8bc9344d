/*
 * Represents one Android app entry of a read-only folder backup, keeping its fields in an
 * AppRecord held by the FileMedia base. AppItemList builds each item from the app list file, and
 * the item reaches files through its owning AppManager's device. Getters read straight from
 * Record. Writing operations such as Put throw NotSupportedException, and the WiFi install events
 * keep no handlers. Assign copies the app fields from another IDeviceAppItem after the base copy.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using ZALRELIN.Configuration;

namespace ZALRELIN.Device.FolderBackup
{
    class AppItem :FileMedia<AppRecord>, IDeviceAppItem
    {
        AppManager owner;
        /// <summary>
        /// maxId is shared by all items, so each item built this way gets the next Id.
        /// </summary>
        static int maxId;

        /// <summary>
        /// Constructor
        /// </summary>
        public AppItem(AppManager owner, string fullName, string packageName, string version, int versionCode)
            : base(fullName)
        {
            this.owner = owner;
            // Pre-increment of the shared counter gives the first item built in the process Id 1,
            // the next one 2, and so on; Assign can later replace this Id with the source's.
            this.Id = ++maxId;
            Record.PackageName = packageName;
            Record.Version = version;
            Record.VersionCode = versionCode;
        }

        public IAsyncTask Put(IFileProvider sourceStream, AppInstallMedia appInstallMedia, 
            AppInstallOptions options, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException("Old BackupDevice is read Only");
        }

        public override FileManager FileManager
        {
            get
            {
                // Resolved on each read through the owner's device rather than stored in the item,
                // so every item follows whatever FileManager that device currently returns.
                return owner.Device.FileManager;
            }
        }

        public override void Assign(object source)
        {
            // Base Assign runs first, and the app fields are copied only when the source
            // implements IDeviceAppItem; any other source gets just the base copy.
            base.Assign(source);
            IDeviceAppItem sFile = source as IDeviceAppItem;
            if (null != sFile)
            {
                Record.Id = sFile.Id;
                Record.PackageName = sFile.PackageName;
                Record.Version = sFile.Version;
                Record.VersionCode = sFile.VersionCode;
                Record.CacheSize = sFile.CacheSize;
                Record.DataSize = sFile.DataSize;
                Record.Memory = sFile.Memory;
                // The permissions go into a new dictionary, so later edits to the source's map do
                // not reach this item; a null Permissions on the source makes the Dictionary
                // constructor throw ArgumentNullException.
                Record.Permissions = new Dictionary<string, string>(sFile.Permissions);
            }
        }

        #region IDeviceAppItem Members

        public string PackageName
        {
            get
            {
                return Record.PackageName;
            }
            set
            {
                Record.PackageName = value;
            }
        }

        public string DisplayName { get { return Record.Title; } }

        public byte[] IconData { get { return Record.IconData; } }

        public string DataPath { get { return Record.Path; } }

        public string Version { get { return Record.Version; } }

        public int VersionCode { get { return Record.VersionCode; } }

        public long CacheSize { get { return Record.CacheSize; } }

        public long DataSize { get { return Record.DataSize; } }

        public long Memory { get { return Record.Memory; } }

        public bool IsSystem { get { return Record.IsSystem; } }

        public bool IsBoot { get { return Record.IsBoot; } }

        public AppAttributes AppAttributes
        {
            get
            {
                // Always reports None, whatever the record holds.
                return AppAttributes.None;
            }
        }

        public IDictionary<string, string> Permissions { get { return Record.Permissions; } }

        #endregion

        #region IDeviceAppItem Members

        /// <summary>
        /// Adding or removing a handler does nothing, so subscribers to either WiFi event are never
        /// called.
        /// </summary>
        public event EventHandler WiFiInstallCompleted
        {
            add { }
            remove { }
        }

        public event EventHandler WiFiUnInstallCompleted
        {
            add { }
            remove { }
        }

        #region IIntIdKeyDataItem Members

        public int Id
        {
            get
            {
                return Record.Id;
            }
            set
            {
                Record.Id = value;
            }
        }
        #endregion

        #endregion

        #region IAppWhatsSupport Members

        public IFileService DocumentSystem
        {
            // Throws on every read, so callers must not query a document service on these items.
            get { throw new System.NotSupportedException(); }
        }

        #endregion

        /// <summary>
        /// TrackId is always 0 and IconUrl always empty; the icon is only available through
        /// IconData.
        /// </summary>
        public long TrackId
        {
            get
            {
                return 0;
            }
        }

        #region IAppWhatsSupport Members

        public string IconUrl
        {
            get { return string.Empty; }
        }

        #endregion
    }
}
