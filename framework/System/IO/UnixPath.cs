namespace System.IO
{
    /// <summary>Path operations with '/' as the only separator, for paths on phones and in backups.</summary>
    public static class UnixPath
    {
        private const char Separator = '/';

        // As PathUtils, but '/' stays: it separates the parts of the path.
        private static readonly char[] InvalidChars = { '\\', ':', '*', '?', '"', '<', '>', '|' };

        /// <summary>Joins the parts with '/'; a part starting with '/' starts the path anew.</summary>
        public static string Combine(params string[] paths)
        {
            if (paths == null)
            {
                throw new ArgumentNullException("paths");
            }
            string result = string.Empty;
            foreach (string part in paths)
            {
                if (part == null)
                {
                    throw new ArgumentNullException("paths");
                }
                if (part.Length == 0)
                {
                    continue;
                }
                if (part[0] == Separator || result.Length == 0)
                {
                    result = part;
                }
                else
                {
                    result += (result[result.Length - 1] == Separator ? "" : "/") + part;
                }
            }
            return result;
        }

        public static string GetFileName(string path)
        {
            if (path == null)
            {
                return null;
            }
            return path.Substring(path.LastIndexOf(Separator) + 1);
        }

        /// <summary>The path before the last '/': "" when there is none, null for the root.</summary>
        public static string GetDirectoryName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            int index = path.LastIndexOf(Separator);
            if (index < 0)
            {
                return string.Empty;
            }
            if (index == 0)
            {
                return path.Length > 1 ? "/" : null;
            }
            return path.Substring(0, index);
        }

        /// <summary>The extension with its dot, "" when the file name has none.</summary>
        public static string GetExtension(string path)
        {
            string name = GetFileName(path);
            if (name == null)
            {
                return null;
            }
            int dot = name.LastIndexOf('.');
            return dot < 0 || dot == name.Length - 1 ? string.Empty : name.Substring(dot);
        }

        public static string GetExtensionWithoutDot(string path)
        {
            string ext = GetExtension(path);
            return ext == null ? null : ext.TrimStart('.');
        }

        public static string GetFileNameWithoutExtension(string path)
        {
            string name = GetFileName(path);
            if (name == null)
            {
                return null;
            }
            int dot = name.LastIndexOf('.');
            return dot < 0 ? name : name.Substring(0, dot);
        }

        /// <summary>Replaces the extension; a null extension removes it.</summary>
        public static string ChangeExtension(string path, string extension)
        {
            if (path == null)
            {
                return null;
            }
            string name = GetFileName(path);
            int dot = name.LastIndexOf('.');
            string stem = dot < 0 ? path : path.Substring(0, path.Length - name.Length + dot);
            if (extension == null)
            {
                return stem;
            }
            return stem + (extension.StartsWith(".") ? extension : "." + extension);
        }

        /// <summary>Replaces the characters Windows forbids in file names, keeping the '/' separators.</summary>
        public static string ReplaceFileNameInvalidChars(string path, char replaceChar)
        {
            return PathUtils.ReplaceChars(path, replaceChar, InvalidChars);
        }
    }
}
