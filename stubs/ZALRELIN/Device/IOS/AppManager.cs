// Stand-in for an iPhone's app manager (installation_proxy): the stand-in phone's apps.
using System.Collections.Generic;
using ZALRELIN.Device.IOS.Apps;

namespace ZALRELIN.Device.IOS
{
    public class AppManager : IAppManager
    {
        private readonly IAppManager apps;
        private readonly iOSAppItemList applications;

        public AppManager(IOSDevice device)
        {
            this.Device = device;
            this.apps = ((IMobileDevice)device).AppManager;
            this.applications = new iOSAppItemList(this.apps.Applications);
        }

        public IOSDevice Device { get; private set; }

        public IAppItemList Applications
        {
            get { return this.applications; }
        }

        public string[] SupportFileExtensions
        {
            get { return this.apps.SupportFileExtensions; }
        }

        public IEncodeParams EncodeParams
        {
            get { return this.apps.EncodeParams; }
        }

        public MediaCapacitability Capacitabilities
        {
            get { return this.apps.Capacitabilities; }
        }

        public IAsyncTask TransferAppList(IMobileDevice destDevice, List<IDeviceAppItem> srcAppList, SyncAppListHandle callbackFailedHandle, SyncCompletedHandler completed, object userState)
        {
            return this.apps.TransferAppList(destDevice, srcAppList, callbackFailedHandle, completed, userState);
        }
    }
}
