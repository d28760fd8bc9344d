/*
 * Represents one video file inside a VideoFolder. Its id and resolution are stored in a
 * VideoRecord, and file operations are reached through the folder's manager and device.
 */
using System.Drawing;

using ZALRELIN.Device.Base;
using ZALRELIN.Device.FolderBackup.Data;

namespace ZALRELIN.Device.FolderBackup
{
    internal class Video : PlayableMedia<VideoRecord>, IVideo
    {
        VideoFolder folder;

        public Video(VideoFolder folder, long id, string fullName, MediaCategoryType category)
            : base(fullName, category)
        {
            this.folder = folder;
            Record.Id = id;
            // The media type is fixed to Video, whatever category is passed.
            MediaType = MediaType.Video;
        }

        public override FileManager FileManager
        {
            get
            {
                return folder.Owner.Device.FileManager;
            }
        }

        public override void Assign(object source)
        {
            // The base copy runs first. Resolution is copied only when the source is also an
            // IVideo; otherwise the current value stays.
            base.Assign(source);
            IVideo v = source as IVideo;
            if (v != null)
                this.Record.Resolution = v.Resolution;
        }

        public Size Resolution
        {
            get { return Record.Resolution; }
            set { Record.Resolution = value; }
        }
    }
}
