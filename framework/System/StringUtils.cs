namespace System
{
    public static class StringUtils
    {
        /// <summary>Cuts the text at the first <paramref name="c"/>: "123@s.net" with '@' gives "123".</summary>
        public static string TrimAfter(this string text, char c)
        {
            if (text == null)
            {
                return null;
            }
            int index = text.IndexOf(c);
            return index < 0 ? text : text.Substring(0, index);
        }

        /// <summary>Removes <paramref name="end"/> when the text ends with it.</summary>
        public static string RemoveEnd(string text, string end)
        {
            if (text != null && !string.IsNullOrEmpty(end) && text.EndsWith(end, StringComparison.Ordinal))
            {
                return text.Substring(0, text.Length - end.Length);
            }
            return text;
        }
    }
}
