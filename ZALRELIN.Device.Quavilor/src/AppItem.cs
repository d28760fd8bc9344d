/*
 * Wraps one application package found in a backup as a device app item. Most properties read or
 * write a field of the AppRecord held by the FileMedia base, so the record is the single store and
 * the item is a view over it. File access goes through the owning AppManager's device, and Assign
 * copies another app item's fields into this record. Install and document access throw
 * NotSupportedException, and the Wi-Fi events keep no handlers.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Quavilor.Serialization;

namespace ZALRELIN.Device.Quavilor
{
    internal class AppItem : FileMedia<AppRecord>, IDeviceAppItem
    {
        private AppManager owner;

        /// <summary>
        /// Built from a path on disk: the base takes the full name, and the item is marked as an
        /// Apps media type.
        /// </summary>
        public AppItem(AppManager owner, string fullName)
            : base(fullName)
        {
            this.owner = owner;
            this.MediaType = MediaType.Apps;
        }

        /// <summary>
        /// AppItemList uses this constructor when loading a backup, with the record already filled
        /// in before the item is made.
        /// </summary>
        public AppItem(AppManager owner, AppRecord record)
        {
            this.owner = owner;
            this.Record = record;
        }

        public IAsyncTask Put(IFileProvider source, AppInstallMedia appInstallMedia, AppInstallOptions options, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Files are resolved through the device that owns the AppManager, so the owner must have a
        /// device before this is read.
        /// </summary>
        public override FileManager FileManager
        {
            get { return this.owner.Device.FileManager; }
        }

        public override void Assign(object source)
        {
            // Base fields are copied first. The app-specific fields follow only when the source is
            // an IDeviceAppItem, so a source of another media type copies just the base part.
            base.Assign(source);

            IDeviceAppItem app = source as IDeviceAppItem;

            if (app != null)
            {
                this.Record.Id = app.Id;
                this.Record.PackageName = app.PackageName;
                this.Record.DisplayName = app.DisplayName;
                this.Record.Version = app.Version;
                this.Record.VersionCode = app.VersionCode;
                this.Record.CacheSize = app.CacheSize;
                this.Record.DataSize = app.DataSize;
                this.Record.Memory = app.Memory;
                // A new dictionary is made so later edits on either side stay separate, and a null
                // Permissions on the source makes this constructor throw. IconData, IsSystem and
                // the path are not copied and keep their current values.
                this.Record.Permissions = new Dictionary<string, string>(app.Permissions);
            }
        }


        #region IDeviceAppItem Members

        public string PackageName
        {
            get
            {
                return this.Record.PackageName;
            }
            set
            {
                this.Record.PackageName = value;
            }
        }

        public string DisplayName
        {
            get { return this.Record.DisplayName; }
        }

        public byte[] IconData
        {
            get { return this.Record.IconData; }
        }

        public string DataPath
        {
            get { return this.Record.Path; }
        }

        public string Version
        {
            get
            {
                return this.Record.Version;
            }
        }

        public int VersionCode
        {
            get
            {
                return this.Record.VersionCode;
            }
        }

        public long CacheSize
        {
            get
            {
                return this.Record.CacheSize;
            }
        }

        public long DataSize
        {
            get
            {
                return this.Record.DataSize;
            }
        }

        public long Memory
        {
            get
            {
                return this.Record.Memory;
            }
        }

        public bool IsSystem
        {
            get
            {
                return this.Record.IsSystem;
            }
        }

        /// <summary>
        /// Always None, whatever the record holds.
        /// </summary>
        public AppAttributes AppAttributes
        {
            get { return AppAttributes.None; }
        }

        public IDictionary<string, string> Permissions
        {
            get
            {
                return this.Record.Permissions;
            }
        }

        /// <summary>
        /// Handlers added here are discarded, so these events never reach a subscriber.
        /// </summary>
        public event EventHandler WiFiInstallCompleted
        {
            add
            {
            }
            remove
            {
            }
        }

        public event EventHandler WiFiUnInstallCompleted
        {
            add
            {
            }
            remove
            {
            }
        }
        public int Id
        {
            get
            {
                return this.Record.Id;
            }
            set
            {
                this.Record.Id = value;
            }
        }

        /// <summary>
        /// Kept on the item itself, not in the record, so Assign does not copy it and a newly
        /// loaded item starts at false.
        /// </summary>
        public bool IsBoot
        {
            get;
            set;
        }

        public IFileService DocumentSystem
        {
            get { throw new NotSupportedException(); }
        }

        public long TrackId
        {
            get { return this.Record.trackid; }
        }

        public string IconUrl
        {
            get { return this.Record.iconurl; }
        }


        #endregion
    }
}
