// Stand-in for the list of apps installation_proxy gives of an iPhone: the stand-in phone's apps.
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.IOS.Apps
{
    public class iOSAppItemList : ReadSyncDataItemList<iOSAppItem, IDeviceAppItem>, IAppItemList
    {
        private readonly IAppItemList apps;

        public iOSAppItemList(IAppItemList apps)
        {
            this.apps = apps;
        }

        public MobileSyncMethods SupportSyncMethods
        {
            get { return this.apps.SupportSyncMethods; }
        }

        public IDeviceAppItem Add(string destFileName)
        {
            iOSAppItem app = new iOSAppItem(this.apps.Add(destFileName));
            this.ListAdd(app);
            return app;
        }

        public IDeviceAppItem Find(string packageName)
        {
            foreach (iOSAppItem app in this)
            {
                if (app.PackageName == packageName)
                {
                    return app;
                }
            }
            return null;
        }

        public IAsyncTask Save(SyncCompletedHandler completed = null, object userState = null)
        {
            return this.apps.Save(completed, userState);
        }

        public override IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            return this.apps.Save(allCompleted, itemCompleted, userState);
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            this.ListClear();
            if (!task.ExecuteTask(this.apps.Load(null, null)))
            {
                return false;
            }
            foreach (IDeviceAppItem app in this.apps)
            {
                this.ListAdd(new iOSAppItem(app));
            }
            return true;
        }
    }
}
