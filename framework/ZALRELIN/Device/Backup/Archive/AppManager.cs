using System.Collections.Generic;

namespace ZALRELIN.Device.Backup.Archive
{
    internal class AppManager : ArchiveManager, IAppManager
    {
        private readonly AppItemList applications;

        public AppManager(ArchiveDevice device)
            : base(device)
        {
            this.applications = new AppItemList(device);
        }

        public IAppItemList Applications
        {
            get { return this.applications; }
        }

        public string[] SupportFileExtensions
        {
            get { return new string[] { "apk", "ipa" }; }
        }

        public IEncodeParams EncodeParams
        {
            get { return null; }
        }

        public MediaCapacitability Capacitabilities
        {
            get { return MediaCapacitability.Read | MediaCapacitability.Create | MediaCapacitability.Delete | MediaCapacitability.ExportToPc | MediaCapacitability.Backup; }
        }

        /// <summary>Installs each app on the other device from its package here; those that fail are reported one by one.</summary>
        public IAsyncTask TransferAppList(IMobileDevice destDevice, List<IDeviceAppItem> srcAppList, SyncAppListHandle callbackFailedHandle, SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask(delegate (AsyncTask t, object state)
            {
                bool success = true;
                foreach (IDeviceAppItem app in srcAppList)
                {
                    if (t.IsCancelled)
                    {
                        return false;
                    }
                    IDeviceAppItem installed = destDevice.AppManager.Applications.Add(app.FileName);
                    if (!t.ExecuteTask(installed.Put(new DeviceFileProvider(app), AppInstallMedia.Auto, null, null, null), 1.0 / srcAppList.Count))
                    {
                        destDevice.AppManager.Applications.Remove(installed);
                        success = false;
                        if (callbackFailedHandle != null)
                        {
                            callbackFailedHandle(app, userState);
                        }
                    }
                    else if (installed is IMobileAssignable)
                    {
                        ((IMobileAssignable)installed).Assign(app);
                    }
                }
                return success;
            }, null, completed, userState);
            task.Start();
            return task;
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return LoadAll(task, this.applications);
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            return SaveAll(task, this.applications);
        }

        protected override bool OnClear(AsyncTask task, object userState)
        {
            return this.applications.Erase();
        }
    }
}
