// Stand-in for an Android phone plugged into this machine: a StandInPhone whose storage is its shared storage.
// The Android service layer (adb, the daemon) goes into further parts of this partial class.
namespace ZALRELIN.Device.Android
{
    public partial class AndroidDevice : StandInPhone
    {
        public const string SdcardRoot = "/sdcard";

        public AndroidDevice(string folder)
            : base(folder, SdcardRoot)
        {
        }
    }
}
