using System.ComponentModel;

namespace ZALRELIN.Device
{
    public class DeviceShutdowningEventArgs : CancelEventArgs
    {
        public DeviceShutdowningEventArgs(DeviceShutdownKind kind)
        {
            Kind = kind;
        }

        public DeviceShutdownKind Kind { get; private set; }
    }
}
