using System;

namespace ZALRELIN.Common
{
    public static class BitConverterHelper
    {
        /// <summary>Reads up to four bytes, least significant first, as a number.</summary>
        public static uint ToUInt32(byte[] value, int startIndex, int count)
        {
            if (count > 4)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            uint result = 0;
            for (int i = count - 1; i >= 0; i--)
            {
                result = (result << 8) | value[startIndex + i];
            }
            return result;
        }
    }
}
