using System.Globalization;
using System.Text;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Composes a contact's full name from its parts.
    /// </summary>
    public static class ContactName
    {
        public static string GetFullName(string fullName, string givenName, string middleName, string familyName, string prefix, string suffix)
        {
            return GetFullName(fullName, givenName, middleName, familyName, prefix, suffix, true, NameOrder.Default);
        }

        /// <summary>
        /// The name parts in the given order, with prefix and suffix when withAffixes is set;
        /// family-first names join their parts without spaces. A contact with no name parts keeps
        /// its stored full name.
        /// </summary>
        public static string GetFullName(string fullName, string givenName, string middleName, string familyName, string prefix, string suffix, bool withAffixes, NameOrder order)
        {
            bool familyFirst = order == NameOrder.ByLocale && IsFamilyFirstCulture(CultureInfo.CurrentUICulture);
            StringBuilder parts = new StringBuilder();
            if (familyFirst)
            {
                Append(parts, familyName, string.Empty);
                Append(parts, middleName, string.Empty);
                Append(parts, givenName, string.Empty);
            }
            else
            {
                Append(parts, givenName, " ");
                Append(parts, middleName, " ");
                Append(parts, familyName, " ");
            }
            if (parts.Length == 0)
            {
                return fullName ?? string.Empty;
            }
            StringBuilder name = new StringBuilder();
            if (withAffixes)
            {
                Append(name, prefix, " ");
            }
            Append(name, parts.ToString(), " ");
            if (withAffixes)
            {
                Append(name, suffix, " ");
            }
            return name.ToString();
        }

        private static bool IsFamilyFirstCulture(CultureInfo culture)
        {
            string language = culture.TwoLetterISOLanguageName;
            return language == "zh" || language == "ja" || language == "ko";
        }

        private static void Append(StringBuilder name, string part, string separator)
        {
            if (string.IsNullOrEmpty(part) || part.Trim().Length == 0)
            {
                return;
            }
            if (name.Length > 0)
            {
                name.Append(separator);
            }
            name.Append(part.Trim());
        }
    }
}
