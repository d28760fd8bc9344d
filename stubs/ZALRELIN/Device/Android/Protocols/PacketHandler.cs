// Stand-in for the daemon protocol: a handler of the body of a packet the phone sent.
using System.Xml;

namespace ZALRELIN.Device.Android.Protocols
{
    public delegate void PacketHandler(object sender, XmlElement body);
}
