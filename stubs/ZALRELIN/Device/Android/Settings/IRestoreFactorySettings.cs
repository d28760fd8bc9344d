// Stand-in for the Android settings service: the settings that can put the phone back as it left the factory.
namespace ZALRELIN.Device.Android.Settings
{
    public interface IRestoreFactorySettings
    {
        IAsyncTask RestoreFactory(RestoreFactoryOptions options, SyncCompletedHandler completed, object userState);
    }
}
