/*
 * Row-shaped record of integer columns plus a sub string. Its date is an int, unlike the long date
 * fields on DBSMS and DBThread.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;

    [Obfuscation]
    internal class DBPDU
    {
        public int _id { get; set; }

        public int date { get; set; }

        public int exp { get; set; }

        public int locked { get; set; }

        public int m_size { get; set; }

        public int msg_box { get; set; }

        public int read { get; set; }

        public int seen { get; set; }

        public string sub { get; set; }

        public int thread_id { get; set; }
    }
}
