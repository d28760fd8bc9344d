using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace ZALRELIN.Device.Transfer
{
    /// <summary>Copies the data folders of the apps to the same paths on the destination, for the apps installed there.</summary>
    public class AppDataTransferTask : ContentTransferTask
    {
        public AppDataTransferTask(IMobileDevice sourceDevice, IMobileDevice destDevice, TransferOptions options, SyncCompletedHandler completed, object userState)
            : base(sourceDevice, destDevice, options, completed, userState)
        {
        }

        protected override IMobileReadSync SourceData
        {
            get { return this.SourceDevice.AppManager.Applications; }
        }

        protected override IMobileReadSync DestData
        {
            get { return this.DestDevice.AppManager.Applications; }
        }

        protected override IEnumerable GetSourceItems()
        {
            List<IDeviceAppItem> apps = new List<IDeviceAppItem>();
            foreach (IDeviceAppItem app in this.SourceDevice.AppManager.Applications)
            {
                IAppDataAppItem item = app as IAppDataAppItem;
                if (item != null && item.HasAppdatas)
                {
                    apps.Add(app);
                }
            }
            return apps;
        }

        protected override bool TransferItem(object item)
        {
            IAppDataAppItem app = (IAppDataAppItem)item;
            IAppDataAppItem dest = this.DestDevice.AppManager.Applications.Find(app.PackageName) as IAppDataAppItem;
            if (dest == null)
            {
                return false;
            }
            foreach (IAppDataItem data in app.Appdatas)
            {
                if (!this.CopyFolder(data.Path))
                {
                    return false;
                }
                dest.Appdatas.Add(data.Directory, data.Path, data.StoreMedium);
            }
            return true;
        }

        private bool CopyFolder(string path)
        {
            IFileManager source = this.SourceDevice.FileManager;
            IFileManager dest = this.DestDevice.FileManager;
            dest.CreateDirectory(path);
            foreach (IDeviceFileInfo file in source.GetFileAndDirectories(path))
            {
                if (file.IsFolder ? !this.CopyFolder(file.Path) : !dest.PutFile(file.Path, new StreamProvider(source.Open(file.Path, FileStreamAccess.Read, FileOptions.SequentialScan), true), null, null).WaitDone())
                {
                    return false;
                }
            }
            return true;
        }
    }
}
