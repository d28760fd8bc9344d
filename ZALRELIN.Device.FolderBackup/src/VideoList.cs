/*
 * Holds the videos of one VideoFolder. Add joins a file name to the folder path and numbers the
 * video from a counter that VideoManager.OnLoad sets after loading. Item changes are passed on to
 * the folder's modified state.
 */
using System;
using System.IO;

using ZALRELIN.Device.Base;
using ZALRELIN.Device.FolderBackup.Data;

namespace ZALRELIN.Device.FolderBackup
{
    internal class VideoList : ObjectKeyMediaList<Video, IVideo>, IVideoList
    {
        VideoFolder folder;
        internal long maxId = 0;

        public VideoList(VideoFolder folder)
        {
            this.folder = folder;
        }

        public IVideo Add(string destFileName)
        {
            return Add(destFileName, MediaCategoryType.Unknown);
        }

        public IVideo Add(string destFileName, MediaCategoryType category)
        {
            // Example: folder path "Card/Movies" and name "a.mp4" give "Card/Movies/a.mp4".
            string fileName = Util.PathCombile(folder.Path, destFileName);
            Video Video = new Video(folder, ++maxId, fileName, category);
            this.Add(Video);
            return Video;
        }

        protected override void OnItemChanged(DataItemChangeEventArgs e)
        {
            base.OnItemChanged(e);
            // For add, remove and item-modified events, the folder's SetModified is called only
            // when the folder's state is already Modified. Other actions reach only the base
            // handler.
            switch (e.Action)
            {
                case DataItemAction.Add:
                case DataItemAction.Remove:
                case DataItemAction.ItemModified:
                    if (folder.ItemState == DataItemState.Modified)
                        folder.SetModified();
                    break;
            }
        }
    }
}
