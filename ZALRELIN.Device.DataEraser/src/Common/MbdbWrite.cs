/*
 * Writes fields to a BinaryWriter: raw byte arrays and single bytes are written unchanged, while
 * WriteData and WriteString put a two-byte length from BEBitConverter before the bytes.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using ZALRELIN.Common;

namespace ZALRELIN.Device.DataEraser.Common
{
    internal static class MbdbWrite
    {
        //-----write functions

        public static void Write(BinaryWriter writer, byte[] data)
        {
            writer.Write(data);
        }

        public static void Write(BinaryWriter writer, byte data)
        {
            writer.Write(data);
        }

        public static void WriteData(BinaryWriter writer, byte[] value)
        {
            if (value != null)
            {
                // The data is cut to at most 65534 bytes, so the length fits in a ushort and never
                // equals 0xFFFF, which marks a null value.
                int length = Math.Min(65534, value.Length);
                byte[] lengthbuf = BEBitConverter.GetBytes((ushort)length);
                writer.Write(lengthbuf);
                writer.Write(value, 0, length);
            }
            else
            {
                byte[] lengthbuf = BEBitConverter.GetBytes((ushort)0xffff);
                writer.Write(lengthbuf);
            }
        }

        public static void WriteString(BinaryWriter writer, string value)
        {
            if (value != null)
            {
                byte[] buffer = Encoding.UTF8.GetBytes(value);
                // The cap counts encoded UTF-8 bytes, not characters: 40000 three-byte characters
                // make 120000 bytes, which are cut to 65534.
                int length = Math.Min(65534, buffer.Length);
                byte[] lengthbuf = BEBitConverter.GetBytes((ushort)length);
                writer.Write(lengthbuf);
                writer.Write(buffer, 0, length);
            }
            else
            {
                byte[] lengthbuf = BEBitConverter.GetBytes((ushort)0xffff);
                writer.Write(lengthbuf);
            }
        }
    }
}
