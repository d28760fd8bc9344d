// Stand-in for an iPhone plugged into this machine: a StandInPhone whose storage is the phone's media folder.
// The iOS service layer (lockdown, AFC, backup service) goes into further parts of this partial class.
namespace ZALRELIN.Device.IOS
{
    public partial class IOSDevice : StandInPhone
    {
        public const string MediaRoot = "/var/mobile/Media";

        public IOSDevice(string folder)
            : base(folder, MediaRoot)
        {
        }
    }
}
