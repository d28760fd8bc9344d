/*
 * Videos of one VideoFolder. Added files get per-folder ids and the folder's storage medium, and
 * any change marks the folder as modified.
 */
using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    internal class VideoList : ObjectKeyMediaList<Video, IVideo>, IVideoList
    {
        private long maxId;
        private VideoFolder folder;

        public VideoList(VideoFolder folder)
        {
            this.folder = folder;
        }

        public IVideo Add(string destFileName)
        {
            return this.Add(destFileName, MediaCategoryType.Other);
        }

        /// <summary>
        /// Joins the folder path and name, e.g. "/sdcard/DCIM" and "a.mp4" give
        /// "/sdcard/DCIM/a.mp4". The Video constructor reads that file's creation time.
        /// </summary>
        public IVideo Add(string destFileName, MediaCategoryType category)
        {
            string fullName = Util.PathCombile(folder.Path, destFileName);
            Video item = new Video(this.folder, ++this.maxId, fullName, category);
            item.StoreMedium = folder.StoreMedium;
            base.Add(item);
            return item;
        }

        /// <summary>
        /// Adding, deleting or modifying a video marks the folder as modified, but only while the
        /// folder's state is Ok.
        /// </summary>
        protected override void OnItemChanged(DataItemChangeEventArgs e)
        {
            base.OnItemChanged(e);
            switch (e.Action)
            {
                case DataItemAction.Add:
                case DataItemAction.Delete:
                case DataItemAction.Modify:
                    if (folder.ItemState == DataItemState.Ok)
                    {
                        folder.SetModified();
                    }
                    break;
            }
        }
    }
}
