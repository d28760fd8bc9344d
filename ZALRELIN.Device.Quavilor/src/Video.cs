using System;
using ZALRELIN.Device.Base;
using System.Drawing;
using System.IO;

namespace ZALRELIN.Device.Quavilor
{
    internal class Video : PlayableMedia<VideoRecord>, IVideo
    {
        private VideoFolder folder;

        public Video(VideoFolder folder, VideoRecord record)
        {
            this.folder = folder;
            this.Record = record;
        }

        /// <summary>
        /// Reads the file's creation time, so the file should exist; for a missing file FileInfo
        /// returns a fixed default time.
        /// </summary>
        public Video(VideoFolder folder, long id, string fullName, MediaCategoryType category)
            : base(fullName, category)
        {
            this.folder = folder;
            Record.Id = id;
            Record.AddedTime = new FileInfo(fullName).CreationTime;
            this.MediaType = MediaType.Video;
        }

        public override FileManager FileManager
        {
            get
            {
                return folder.Owner.Device.FileManager;
            }
        }


       /// <summary>
       /// Copies the resolution as well when the source is an IVideo.
       /// </summary>
       public  override void Assign(object source)
        {
            base.Assign(source);

            IVideo video = source as IVideo;
            if (video != null)
            {
                Record.Resolution = video.Resolution;
            }
        }

       public Size Resolution
        {
            get
            {
                return Record.Resolution;
            }
            set
            {
                Record.Resolution = value;
            }
        }

       /// <summary>
       /// Read from disk on every call; throws if the file is gone.
       /// </summary>
       public long Size
       {
           get { return new FileInfo(this.Record.Path).Length; }
       }
    }

    /// <summary>
    /// Saved folder data, holding the records of its videos.
    /// </summary>
    internal class VideoFolderRecord : MediaFolderRecord
    {
        public VideoRecord[] Items;
    }

    internal class VideoRecord : PlayableMediaRecord
    {
        public Size Resolution;
    }

    /// <summary>
    /// Base data object for all media objects.
    /// </summary>
    internal class BaseMediaRecord : DataRecord
    {
        /// <summary>
        /// Title of the media.
        /// </summary>
        public string Title;
        /// <summary>
        /// Media type.
        /// </summary>
        
        public MediaType MediaType;
        /// <summary>
        /// Size of the media in the store
        /// </summary>
        public long Size;
        /// <summary>
        /// Added date.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(DateTime), "")]
        public DateTime AddedTime;
        /// <summary>
        /// Modified date.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(DateTime), "")]
        public DateTime ModifiedTime = DateTime.MinValue;
        /// <summary>
        /// Storage medium.
        /// </summary>
        public StoreMedium StoreMedium;
    }

    /// <summary>
    /// Data object for all media stored in file.
    /// </summary>
    internal class FileMediaRecord : BaseMediaRecord
    {
        /// <summary>
        /// File name of the media
        /// </summary>
        public string FileName;
        /// <summary>
        /// Extension of the file name
        /// </summary>
        public string Extension;
        /// <summary>
        /// Full path of the media in the store.
        /// </summary>
        public string Path;
        /// <summary>
        /// Mime type of the media
        /// </summary>
        public string MimeType;
        /// <summary>
        /// Thumbnail image.
        /// </summary>
        public byte[] Thumbnail;
    }

    /// <summary>
    /// Base data object for playable media(Music, Picture, Video).
    /// </summary>
    internal class MediaRecord : FileMediaRecord
    {
        /// <summary>
        /// Media category.
        /// </summary>
        public MediaCategoryType Category;
    }

    /// <summary>
    /// Base data object for playable media(Music, Picture, Video).
    /// </summary>
    internal class PlayableMediaRecord : MediaRecord
    {
        /// <summary>
        /// Id.
        /// </summary>
        public long Id;
        /// <summary>
        /// Duration.
        /// </summary>
        public double Duration;
        /// <summary>
        /// Artist
        /// </summary>
        public string Artist;
        /// <summary>
        /// Album.
        /// </summary>
        public string Album;
        /// <summary>
        /// Genre.
        /// </summary>
        public string Genre;
        /// <summary>
        /// Creation Year.
        /// </summary>
        [System.ComponentModel.DefaultValue(0)]
        public int Year;
    }
}
