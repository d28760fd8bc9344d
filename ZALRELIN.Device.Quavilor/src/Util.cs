/*
 * Small string helpers for device-style paths that use forward slashes, plus a lookup of which
 * storage medium a path belongs to.
 */
using System;

namespace ZALRELIN.Device.Quavilor
{
    internal static class Util
    {
        /// <summary>
        /// Cuts at the last forward slash: "/a/b" gives "/a". A slash at index 0 or no slash gives
        /// an empty string, so "/a" and "a" both give "". Backslashes are not treated as
        /// separators.
        /// </summary>
        public static string GetDirectoryName(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                int index = path.LastIndexOf('/');
                if (index > 0)
                {
                    return path.Substring(0, index);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Converts backslashes in both parts, then joins them with one slash when neither side has
        /// one: "/sdcard" and "DCIM" give "/sdcard/DCIM". When either part is empty, the other is
        /// returned.
        /// </summary>
        public static string PathCombile(string path, string path2)
        {
            path = PathRepaceDirectorySeperatorChars(path);
            path2 = PathRepaceDirectorySeperatorChars(path2);
            if (!string.IsNullOrEmpty(path))
            {
                if (!string.IsNullOrEmpty(path2))
                {
                    if ((path[path.Length - 1] != '/') && (path2[0] != '/'))
                    {
                        return (path + "/" + path2);
                    }
                    return (path + path2);
                }
                return path;
            }
            return path2;
        }

        public static string PathRepaceDirectorySeperatorChars(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                return path.Replace('\\', '/');
            }
            return path;
        }

        /// <summary>
        /// Prefix checks run in the order Card, ExternalCard, Memory, and the first match wins. A
        /// null, empty or unmatched path counts as LocalPC.
        /// </summary>
        public static StoreMedium GetStoreMedium(IStorageSpaceInfos storageInfos, string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                if (path.StartsWith(storageInfos.Card.RootPath))
                {
                    return StoreMedium.Card;
                }
                if (path.StartsWith(storageInfos.ExternalCard.RootPath))
                {
                    return StoreMedium.ExternalCard;
                }
                if (path.StartsWith(storageInfos.Memory.RootPath))
                {
                    return StoreMedium.Memory;
                }
                return StoreMedium.LocalPC;
            }
            return StoreMedium.LocalPC;
        }
    }

}
