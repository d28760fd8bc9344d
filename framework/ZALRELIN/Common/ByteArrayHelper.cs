using System;
using System.Text;

namespace ZALRELIN.Common
{
    public static class ByteArrayHelper
    {
        public static string ToHexString(byte[] buffer, int offset, int count, bool upperCase)
        {
            string format = upperCase ? "X2" : "x2";
            StringBuilder builder = new StringBuilder(count * 2);
            for (int i = offset; i < offset + count; i++)
            {
                builder.Append(buffer[i].ToString(format));
            }
            return builder.ToString();
        }

        internal static string ToHexString(byte[] buffer, bool upperCase)
        {
            return ToHexString(buffer, 0, buffer.Length, upperCase);
        }

        /// <summary>Reads pairs of hex digits, either case; throws FormatException on anything else.</summary>
        public static byte[] FromHex(string hex)
        {
            if (hex.Length % 2 != 0)
            {
                throw new FormatException("Odd length hex string: " + hex);
            }
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bytes;
        }
    }
}
