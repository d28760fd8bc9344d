namespace System.IO
{
    public static class PathUtils
    {
        // Characters Windows reserves in file names; files carry them to PCs and phones alike.
        private static readonly char[] WindowsInvalidChars = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        public static string Combine(params string[] paths)
        {
            return Path.Combine(paths);
        }

        /// <summary>Replaces the characters Windows forbids in a file name, and control characters.</summary>
        public static string ReplaceFileNameInvalidChars(this string fileName, char replaceChar)
        {
            return ReplaceChars(fileName, replaceChar, WindowsInvalidChars);
        }

        /// <summary>True when the path is empty or holds a character no path may hold.</summary>
        public static bool IsInvalidFileName(string path)
        {
            return string.IsNullOrEmpty(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0;
        }

        /// <summary>
        /// The first free name of the form "name (n).ext" beside the file, counting from
        /// <paramref name="start"/>: "a.mp3" gives "a (1).mp3" when that does not exist yet.
        /// </summary>
        public static string GetNewFileName(this string filePath, int start)
        {
            string dir = Path.GetDirectoryName(filePath) ?? string.Empty;
            string name = Path.GetFileNameWithoutExtension(filePath);
            string ext = Path.GetExtension(filePath);
            for (int i = start; ; i++)
            {
                string candidate = Path.Combine(dir, string.Format("{0} ({1}){2}", name, i, ext));
                if (!File.Exists(candidate) && !Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
        }

        internal static string ReplaceChars(string text, char replaceChar, char[] invalid)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            char[] chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] < ' ' || Array.IndexOf(invalid, chars[i]) >= 0)
                {
                    chars[i] = replaceChar;
                }
            }
            return new string(chars);
        }
    }
}
