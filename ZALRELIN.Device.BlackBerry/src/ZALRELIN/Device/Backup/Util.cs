/*
 * Maps a path to a storage medium by testing whether it starts with the card, external card or
 * memory root path, in that order. It returns Unknown for a null or empty path, or when no root
 * matches.
 */
using System;

namespace ZALRELIN.Device.Backup
{
    static class Util
    {
        public static StoreMedium GetStoreMedium(IStorageSpaceInfos storageInfos, string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                // The first match wins. With a card root of /x/sd and a memory root of /x, the
                // path /x/sd/a is SD because the card is tested first.
                if (path.StartsWith(storageInfos.Card.RootPath))
                {
                    return StoreMedium.SD;
                }
                else if (path.StartsWith(storageInfos.ExternalCard.RootPath))
                {
                    return StoreMedium.XD;
                }
                else if (path.StartsWith(storageInfos.Memory.RootPath))
                {
                    return StoreMedium.FlashMemory;
                }
                else
                {
                    return StoreMedium.Unknown;
                }
            }

            return StoreMedium.Unknown;
        }
    }
}
