using System.Collections;

namespace ZALRELIN.Device.Transfer
{
    /// <summary>Installs the apps of the source on the destination from their packages.</summary>
    public class AppsTransferTask : ContentTransferTask
    {
        public AppsTransferTask(IMobileDevice sourceDevice, IMobileDevice destDevice, TransferOptions options, SyncCompletedHandler completed, object userState)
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
            return this.SourceDevice.AppManager.Applications;
        }

        protected override bool TransferItem(object item)
        {
            IDeviceAppItem app = (IDeviceAppItem)item;
            IDeviceAppItem installed = this.DestDevice.AppManager.Applications.Add(app.FileName);
            if (!installed.Put(new DeviceFileProvider(app), AppInstallMedia.Auto, null, null, null).WaitDone())
            {
                this.DestDevice.AppManager.Applications.Remove(installed);
                return false;
            }
            IMobileAssignable assignable = installed as IMobileAssignable;
            if (assignable != null)
            {
                assignable.Assign(app);
            }
            return true;
        }
    }
}
