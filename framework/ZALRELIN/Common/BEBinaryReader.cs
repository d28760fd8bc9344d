using System.IO;
using System.Text;

namespace ZALRELIN.Common
{
    /// <summary>A BinaryReader that reads numbers stored big-endian.</summary>
    public class BEBinaryReader : BinaryReader
    {
        public BEBinaryReader(Stream input, Encoding encoding)
            : base(input, encoding)
        {
        }

        public override ushort ReadUInt16()
        {
            return BEBitConverter.ToUInt16(ReadBytes(2), 0);
        }
    }
}
