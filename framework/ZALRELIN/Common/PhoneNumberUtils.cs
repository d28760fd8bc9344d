using System;
using System.Text;

namespace ZALRELIN.Common
{
    /// <summary>Phone number matching that ignores formatting such as spaces, dashes and brackets.</summary>
    public static class PhoneNumberUtils
    {
        // Digits from the end that must agree for two long numbers to match loosely, so
        // "+1 (555) 123-4567" and "5551234567" are one number.
        private const int MinMatch = 7;

        public static bool compare(string a, string b)
        {
            return compare(a, b, false);
        }

        /// <summary>
        /// Strict: the same digits. Loose: the same digits, or the same last seven digits when both
        /// have at least seven. Numbers without digits (short names) must be equal as text.
        /// </summary>
        public static bool compare(string a, string b, bool useStrictComparation)
        {
            if (a == null || b == null)
            {
                return a == b;
            }
            string da = Digits(a);
            string db = Digits(b);
            if (da.Length == 0 || db.Length == 0)
            {
                return string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
            }
            if (useStrictComparation || da.Length < MinMatch || db.Length < MinMatch)
            {
                return da == db;
            }
            return string.CompareOrdinal(da, da.Length - MinMatch, db, db.Length - MinMatch, MinMatch) == 0;
        }

        private static string Digits(string number)
        {
            StringBuilder builder = new StringBuilder(number.Length);
            foreach (char c in number)
            {
                if (c >= '0' && c <= '9')
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }
    }
}
