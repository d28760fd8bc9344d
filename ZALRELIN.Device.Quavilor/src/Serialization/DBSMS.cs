/*
 * Row-shaped message record with address, body and subject strings, a long date, and integer read,
 * status, thread_id, type and _id values, all stored without conversion.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;

    [Obfuscation]
    internal class DBSMS
    {
        public string address { get; set; }

        public string body { get; set; }

        public long date { get; set; }

        public int read { get; set; }

        public int status { get; set; }

        public string subject { get; set; }

        public int thread_id { get; set; }

        public int type { get; set; }

        public int _id { get; set; }
    }
}
