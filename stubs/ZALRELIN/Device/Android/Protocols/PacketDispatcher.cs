// Stand-in for the daemon protocol's dispatcher: each packet the phone sends (<msg><body ns="..">..</body></msg>)
// goes to the handlers whose XPath it matches.
using System.Collections.Generic;
using System.Xml;

namespace ZALRELIN.Device.Android.Protocols
{
    public class PacketDispatcher
    {
        private readonly List<KeyValuePair<string, PacketHandler>> handlers = new List<KeyValuePair<string, PacketHandler>>();

        public void AddHandler(string xpath, PacketHandler handler)
        {
            lock (this.handlers)
            {
                this.handlers.Add(new KeyValuePair<string, PacketHandler>(xpath, handler));
            }
        }

        /// <summary>The phone sends a packet: a body of the name space with the text.</summary>
        public void Send(string ns, string text)
        {
            XmlDocument packet = new XmlDocument();
            XmlElement msg = packet.CreateElement("msg");
            XmlElement body = packet.CreateElement("body");
            body.SetAttribute("ns", ns);
            body.InnerText = text;
            msg.AppendChild(body);
            packet.AppendChild(msg);
            List<KeyValuePair<string, PacketHandler>> matched;
            lock (this.handlers)
            {
                matched = this.handlers.FindAll(h => packet.SelectSingleNode(h.Key) != null);
            }
            foreach (KeyValuePair<string, PacketHandler> h in matched)
            {
                h.Value(this, (XmlElement)packet.SelectSingleNode(h.Key));
            }
        }
    }
}
