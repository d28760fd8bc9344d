/*
 * Path helpers that work with forward slashes, the separator the video folder and file paths use.
 */
using System;

namespace ZALRELIN.Device.FolderBackup
{
    internal static class Util
    {
        public static string GetDirectoryName(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                // A slash at index 0 counts as no directory. So "/a/b" gives "/a", but both "/b"
                // and "b" give an empty string.
                int index = path.LastIndexOf('/');
                if (index > 0)
                    return path.Substring(0, index);
            }
            return string.Empty;
        }

        public static string PathCombile(string path, string path2)
        {
            // Backslashes are turned into forward slashes in both parts before joining.
            path = PathRepaceDirectorySeperatorChars(path);
            path2 = PathRepaceDirectorySeperatorChars(path2);
            if (!string.IsNullOrEmpty(path))
            {
                if (!string.IsNullOrEmpty(path2))
                {
                    // A slash is inserted only if neither side has one at the join: "Card" and
                    // "DCIM" give "Card/DCIM", while "Card/" and "DCIM" are joined as they are. If
                    // one side is empty, the other is returned unchanged.
                    if (path[path.Length - 1] != '/' && path2[0] != '/')
                        return path + "/" + path2;
                    return path + path2;
                }
                else
                    return path;
            }
            return path2;
        }

        public static string PathRepaceDirectorySeperatorChars(string path)
        {
            if (!string.IsNullOrEmpty(path))
                return path.Replace('\\', '/');
            return path;
        }
    }
}
