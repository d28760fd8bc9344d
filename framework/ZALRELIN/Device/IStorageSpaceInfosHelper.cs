namespace ZALRELIN.Device
{
    public static class IStorageSpaceInfosHelper
    {
        /// <summary>
        /// Root path of the storage with the most space free, of those that have a root path.
        /// </summary>
        public static string GetMaxAvailableStorageRootPath(this IStorageSpaceInfos infos)
        {
            IStorageSpaceInfo best = null;
            foreach (IStorageSpaceInfo info in new IStorageSpaceInfo[] { infos.Memory, infos.Card, infos.ExternalCard })
            {
                if (info != null && !string.IsNullOrEmpty(info.RootPath) && (best == null || info.Available > best.Available))
                {
                    best = info;
                }
            }
            return best == null ? string.Empty : best.RootPath;
        }

        /// <summary>The storage with the most space free.</summary>
        public static IStorageSpaceInfo GetMaxAvailableStorage(this IStorageSpaceInfos infos)
        {
            IStorageSpaceInfo best = null;
            foreach (IStorageSpaceInfo info in new IStorageSpaceInfo[] { infos.Memory, infos.Card, infos.ExternalCard })
            {
                if (info != null && (best == null || info.Available > best.Available))
                {
                    best = info;
                }
            }
            return best;
        }
    }
}
