// Stand-in for the session with an Android phone's daemon: the packets the phone sends come through its
// dispatcher.
namespace ZALRELIN.Device.Android.Protocols
{
    public class AndroidSession
    {
        public AndroidSession()
        {
            this.PacketDispatcher = new PacketDispatcher();
        }

        public PacketDispatcher PacketDispatcher { get; private set; }
    }
}
