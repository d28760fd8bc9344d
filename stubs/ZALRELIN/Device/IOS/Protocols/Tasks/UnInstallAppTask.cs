// Stand-in for installation_proxy's uninstall: the app is removed from the stand-in phone.
namespace ZALRELIN.Device.IOS.Protocols.Tasks
{
    public class UnInstallAppTask : AsyncTask
    {
        private readonly iOSAppItem app;

        public UnInstallAppTask(iOSAppItem app, object options, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.app = app;
        }

        protected override bool OnWork(object workUserState)
        {
            if (this.app.Uninstalled)
            {
                return true;
            }
            this.app.Delete();
            return this.app.Uninstalled = this.ExecuteTask(this.app.Save(null, null));
        }
    }
}
