using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ZALRELIN.Common;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>An app: installing it keeps its package and then its record.</summary>
    internal class AppItem : ArchiveItem<AppRecord>, IDeviceAppItem, IMobileAssignable
    {
        private readonly ArchiveDevice device;
        private readonly IArchiveStore store;

        public AppItem(ArchiveDevice device, IArchiveStore store, AppRecord record)
            : base(store, record)
        {
            this.device = device;
            this.store = store;
        }

        public string PackageName
        {
            get { return this.Record.PackageName; }
        }

        public string DisplayName
        {
            get { return this.Record.DisplayName; }
        }

        public string Title
        {
            get { return this.Record.DisplayName; }
            set { this.Record.DisplayName = value; }
        }

        public byte[] IconData
        {
            get { return this.Record.IconData; }
        }

        public string Version
        {
            get { return this.Record.Version; }
        }

        public int VersionCode
        {
            get { return this.Record.VersionCode; }
        }

        /// <summary>An archive runs no app: no cache, data or memory.</summary>
        public long CacheSize
        {
            get { return 0; }
        }

        public long DataSize
        {
            get { return 0; }
        }

        public long Memory
        {
            get { return 0; }
        }

        public bool IsSystem
        {
            get { return this.Record.IsSystem; }
        }

        public AppAttributes AppAttributes
        {
            get { return this.IsSystem ? AppAttributes.System_App : AppAttributes.None; }
        }

        public IDictionary<string, string> Permissions
        {
            get { return new Dictionary<string, string>(); }
        }

        public MediaType MediaType
        {
            get { return MediaType.APK; }
        }

        public string FileName
        {
            get { return System.IO.Path.GetFileName(this.Path); }
        }

        public string Path
        {
            get { return this.Record.Path; }
        }

        public string Extension
        {
            get { return System.IO.Path.GetExtension(this.Path).TrimStart('.'); }
        }

        public string MimeType
        {
            get { return MimeTypes.MimeTypeByFileName(this.FileName); }
        }

        public long Size
        {
            get { return File.Exists(this.LocalFile) ? new FileInfo(this.LocalFile).Length : 0; }
        }

        public DateTime AddedTime
        {
            get { return this.Record.AddedTime; }
        }

        public DateTime ModifiedTime
        {
            get { return File.GetLastWriteTime(this.LocalFile); }
        }

        public StoreMedium StoreMedium
        {
            get { return StoreMedium.Memory; }
        }

        public MediaAttributes Attributes
        {
            get { return MediaAttributes.Normal | MediaAttributes.Readable | MediaAttributes.CanDelete; }
        }

        private string LocalFile
        {
            get { return this.device.GetDataFile(this.Path); }
        }

        public Stream Open(FileStreamAccess mode, FileOptions options)
        {
            return ArchiveFiles.Open(this.LocalFile, mode, options);
        }

        public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            return ArchiveTask.Run(() => ArchiveFiles.Get(this.LocalFile, storage), completed, userState);
        }

        public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return this.Put(source, AppInstallMedia.Auto, null, completed, userState);
        }

        /// <summary>Installs the app: keeps the package, then the record.</summary>
        public IAsyncTask Put(IFileProvider source, AppInstallMedia appInstallMedia, AppInstallOptions options, SyncCompletedHandler completed, object userState)
        {
            return ArchiveTask.Run(() => ArchiveFiles.Put(source, this.LocalFile) && this.store.SaveItem(this), completed, userState);
        }

        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return ArchiveTask.Run(delegate
            {
                if (this.IconData == null)
                {
                    return false;
                }
                using (Stream output = storage.Create(FileOptions.None))
                {
                    output.Write(this.IconData, 0, this.IconData.Length);
                }
                return true;
            }, completed, userState);
        }

        public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, completed, userState);
        }

        /// <summary>Takes what is known of the app of another device; an app already installed keeps it at once.</summary>
        public void Assign(object source)
        {
            IDeviceAppItem app = (IDeviceAppItem)source;
            this.Record.PackageName = app.PackageName;
            this.Record.DisplayName = app.DisplayName;
            this.Record.Version = app.Version;
            this.Record.VersionCode = app.VersionCode;
            this.Record.IconData = app.IconData;
            if (this.ItemState == DataItemState.Unchanged && File.Exists(this.LocalFile))
            {
                this.store.SaveItem(this);
            }
        }
    }
}
