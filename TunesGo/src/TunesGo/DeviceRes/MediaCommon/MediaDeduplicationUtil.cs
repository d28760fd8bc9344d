using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.MediaCommon
{
    /// <summary>
    /// The songs a device already holds, keyed by title and size, so that a file from the PC that
    /// the device has already is not copied again.
    /// </summary>
    public class MediaDeduplicationUtil
    {
        private readonly HashSet<string> existsMedias = new HashSet<string>();

        /// <summary>Takes the device's songs (of the given categories; null takes them all).</summary>
        public void InitExistsMedias(IMobileDevice device, List<MediaCategoryType> categories)
        {
            lock (existsMedias)
            {
                existsMedias.Clear();
                IEnumerable<IPlayableMedia> medias = device.MediaManager != null ? (IEnumerable<IPlayableMedia>)device.MediaManager.Medias : device.MusicManager.Musics;
                foreach (IPlayableMedia media in medias)
                {
                    if (media.ItemState != DataItemState.Deleted && (categories == null || categories.Contains(media.Category)))
                    {
                        existsMedias.Add(GetKey(media.Title, media.Size));
                    }
                }
            }
        }

        public void AddItem(IPlayableMedia media)
        {
            lock (existsMedias)
            {
                existsMedias.Add(GetKey(media.Title, media.Size));
            }
        }

        public void RemoveItem(IPlayableMedia media)
        {
            lock (existsMedias)
            {
                existsMedias.Remove(GetKey(media.Title, media.Size));
            }
        }

        /// <summary>True when the device has a song with the file's name and size.</summary>
        public bool IsExists(string fileName)
        {
            lock (existsMedias)
            {
                return existsMedias.Contains(GetKey(Path.GetFileNameWithoutExtension(fileName), new FileInfo(fileName).Length));
            }
        }

        private static string GetKey(string title, long size)
        {
            return (title ?? string.Empty).Trim().ToLowerInvariant() + "_" + size;
        }
    }
}
