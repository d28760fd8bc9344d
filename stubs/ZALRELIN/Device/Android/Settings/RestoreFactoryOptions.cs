// Stand-in for the Android settings service: how a factory reset is done.
namespace ZALRELIN.Device.Android.Settings
{
    public enum RestoreFactoryOptions
    {
        None = 0,
    }
}
