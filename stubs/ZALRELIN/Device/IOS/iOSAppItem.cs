// Stand-in for an app installed on an iPhone: an app of the stand-in phone (its record in the phone's folder).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace ZALRELIN.Device.IOS
{
    public class iOSAppItem : IDeviceAppItem
    {
        public iOSAppItem(IDeviceAppItem app)
        {
            this.App = app;
        }

        /// <summary>The phone's own record of the app.</summary>
        public IDeviceAppItem App { get; private set; }

        /// <summary>Set once the app was removed from the phone.</summary>
        internal bool Uninstalled { get; set; }

        public int Id { get { return this.App.Id; } }
        public string PackageName { get { return this.App.PackageName; } }
        public string DisplayName { get { return this.App.DisplayName; } }
        public byte[] IconData { get { return this.App.IconData; } }
        public string Version { get { return this.App.Version; } }
        public int VersionCode { get { return this.App.VersionCode; } }
        public long CacheSize { get { return this.App.CacheSize; } }
        public long DataSize { get { return this.App.DataSize; } }
        public long Memory { get { return this.App.Memory; } }
        public bool IsSystem { get { return this.App.IsSystem; } }
        public AppAttributes AppAttributes { get { return this.App.AppAttributes; } }
        public IDictionary<string, string> Permissions { get { return this.App.Permissions; } }
        public MediaType MediaType { get { return this.App.MediaType; } }
        public string FileName { get { return this.App.FileName; } }
        public string Path { get { return this.App.Path; } }
        public string Extension { get { return this.App.Extension; } }
        public string MimeType { get { return this.App.MimeType; } }
        public long Size { get { return this.App.Size; } }
        public StoreMedium StoreMedium { get { return this.App.StoreMedium; } }
        public MediaAttributes Attributes { get { return this.App.Attributes; } }
        public string Title { get { return this.App.Title; } set { this.App.Title = value; } }
        public DateTime AddedTime { get { return this.App.AddedTime; } }
        public DateTime ModifiedTime { get { return this.App.ModifiedTime; } }
        public RecoveryDataItemState RecoveryState { get { return this.App.RecoveryState; } }
        public object Record { get { return this.App.Record; } }
        public object OriginalRecord { get { return this.App.OriginalRecord; } }
        public DataItemState ItemState { get { return this.App.ItemState; } }
        public bool Modified { get { return this.App.Modified; } }

        public void Recover() { this.App.Recover(); }
        public void BeginEdit() { this.App.BeginEdit(); }
        public void EndEdit() { this.App.EndEdit(); }
        public void CancelEdit() { this.App.CancelEdit(); }
        public void SetModified() { this.App.SetModified(); }
        public void Delete() { this.App.Delete(); }
        public void AcceptChanges() { this.App.AcceptChanges(); }
        public void RejectChanges() { this.App.RejectChanges(); }
        public void Attach(IDataItemListInternal owner) { }
        public void Detach() { }

        public IAsyncTask Save(SyncItemCompletedHandler completed = null, object userState = null)
        {
            return this.App.Save(completed, userState);
        }

        public Stream Open(FileStreamAccess mode, FileOptions options)
        {
            return this.App.Open(mode, options);
        }

        public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            return this.App.Get(storage, completed, userState);
        }

        public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return this.App.Put(source, completed, userState);
        }

        public IAsyncTask Put(IFileProvider source, AppInstallMedia appInstallMedia, AppInstallOptions options, SyncCompletedHandler completed, object userState)
        {
            return this.App.Put(source, appInstallMedia, options, completed, userState);
        }

        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return this.App.GetThumbnail(storage, resolution, completed, userState);
        }

        public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return this.App.SetThumbnail(source, completed, userState);
        }
    }
}
