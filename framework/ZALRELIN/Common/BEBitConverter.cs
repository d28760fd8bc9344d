using System;

namespace ZALRELIN.Common
{
    /// <summary>Big-endian (network order) conversions, whatever the machine's byte order.</summary>
    public static class BEBitConverter
    {
        public static byte[] GetBytes(ushort value)
        {
            return ToBigEndian(BitConverter.GetBytes(value));
        }

        public static byte[] GetBytes(uint value)
        {
            return ToBigEndian(BitConverter.GetBytes(value));
        }

        public static byte[] GetBytes(ulong value)
        {
            return ToBigEndian(BitConverter.GetBytes(value));
        }

        public static ushort ToUInt16(byte[] value, int startIndex)
        {
            return BitConverter.ToUInt16(Read(value, startIndex, 2), 0);
        }

        public static int ToInt32(byte[] value, int startIndex)
        {
            return BitConverter.ToInt32(Read(value, startIndex, 4), 0);
        }

        public static uint ToUInt32(byte[] value, int startIndex)
        {
            return BitConverter.ToUInt32(Read(value, startIndex, 4), 0);
        }

        public static long ToInt64(byte[] value, int startIndex)
        {
            return BitConverter.ToInt64(Read(value, startIndex, 8), 0);
        }

        private static byte[] ToBigEndian(byte[] bytes)
        {
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }

        // Copies the big-endian bytes in the machine's order.
        private static byte[] Read(byte[] value, int startIndex, int count)
        {
            byte[] bytes = new byte[count];
            Array.Copy(value, startIndex, bytes, 0, count);
            return ToBigEndian(bytes);
        }
    }
}
