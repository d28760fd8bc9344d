/*
 * Represents one video folder and owns the VideoList of its files. Change acceptance cascades from
 * the folder to its list, and file access goes through the owning manager's device. No thumbnails
 * are produced.
 */
using System.Drawing;

using ZALRELIN.Device.Base;
using ZALRELIN.Device.FolderBackup.Data;

namespace ZALRELIN.Device.FolderBackup
{
    internal class VideoFolder : MediaFolder<VideoFolderRecord>, IVideoFolder
    {
        VideoManager owner;
        VideoList list;

        public VideoFolder(VideoManager owner, long id, string path, MediaFolderCategory category)
            : base(path, category)
        {
            this.owner = owner;
            list = new VideoList(this);
            Record.Id = id;
        }

        public override void AcceptChanges()
        {
            base.AcceptChanges();
            // Items are accepted after the folder itself, so one call on the folder covers both
            // levels.
            list.AcceptChanges();
        }

        public VideoManager Owner
        {
            get { return owner; }
        }

        protected override FileManager FileManager
        {
            get { return owner.Device.FileManager; }
        }

        IVideoList IVideoFolder.Items
        {
            get { return list; }
        }

        public VideoList Items
        {
            get { return list; }
        }

        /// <summary>
        /// Returns the record's numeric id boxed as object.
        /// </summary>
        public object Id
        {
            get { return Record.Id; }
        }

        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            // Returns a DummyAsyncTask built with false and the caller's handler instead of
            // producing a thumbnail.
            return new DummyAsyncTask(false, completed, userState);
        }
    }
}
