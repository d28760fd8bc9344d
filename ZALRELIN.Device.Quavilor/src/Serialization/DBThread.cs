/*
 * Row-shaped thread record with a long date, string recipient_ids and snippet, and integer counts
 * and flags such as message_count, unread_count, has_attachment and read. recipient_ids stays a
 * single unsplit string.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;

    [Obfuscation]
    internal class DBThread
    {
        public int _id { get; set; }
        public long date { get; set; }
        public int error { get; set; }
        public int has_attachment { get; set; }
        public int message_count { get; set; }
        public string recipient_ids { get; set; }
        public int read { get; set; }
        public string snippet { get; set; }
        public int snippet_cs { get; set; }
        public int type { get; set; }
        public int unread_count { get; set; }
    }
}
