/*
 * Row-shaped record with integer _id, mid and chset and string cid, cl, ct, fn, text and _data,
 * kept exactly as assigned with no parsing.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;

    [Obfuscation]
    internal class DBPart
    {
        public int _id { get; set; }

        public string cid { get; set; }

        public string cl { get; set; }

        public int chset { get; set; }

        public int mid { get; set; }

        public string ct { get; set; }

        public string fn { get; set; }

        public string text { get; set; }

        public string _data { get; set; }
    }
}
