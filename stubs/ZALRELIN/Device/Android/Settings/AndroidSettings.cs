// Stand-in for the Android settings service of the stand-in phone: its factory reset clears every kind of
// data it keeps and its whole storage.
namespace ZALRELIN.Device.Android.Settings
{
    public class AndroidSettings : IDeviceSettings, IRestoreFactorySettings
    {
        private readonly AndroidDevice device;

        public AndroidSettings(AndroidDevice device)
        {
            this.device = device;
        }

        public ISoundSetting SoundSetting
        {
            get { return null; }
        }

        public IAsyncTask RestoreFactory(RestoreFactoryOptions options, SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask(delegate (AsyncTask t, object state)
            {
                IMobileDevice phone = this.device;
                foreach (object store in new object[] { phone.ContactManager, phone.SmsManager, phone.CallManager, phone.CalendarManager,
                    phone.MusicManager, phone.PhotoManager, phone.VideoManager, phone.AppManager })
                {
                    IMobilePrepareSaveSync clearable = store as IMobilePrepareSaveSync;
                    if (clearable != null && !t.ExecuteTask(clearable.ClearAll(null, null)))
                    {
                        return false;
                    }
                }
                this.device.ClearFolder("/");
                return true;
            }, null, completed, userState);
            task.Start();
            return task;
        }
    }
}
