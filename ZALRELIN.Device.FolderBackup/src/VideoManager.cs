/*
 * Loads the video catalogue of a backup folder from AndroidMovie.dat. OnLoad reads each top-level
 * XML element as a folder, prefixing its subPath with the card root and parsing its category. Each
 * child element becomes a video, whose file is looked up by name in the Movie subfolder of the
 * backup. Afterwards OnLoad sets the id counters of the folder list and of every video list, so
 * later Add calls number past the loaded items. Only loading is supported: saving throws, and the
 * other members report fixed capabilities, extensions and encoding parameters.
 */
using System;
using System.Xml;
using System.IO;

using ZALRELIN.Device.Base;
using ZALRELIN.Conversion;
using ZALRELIN.Device.FolderBackup.Data;

namespace ZALRELIN.Device.FolderBackup
{
    internal class VideoManager : ReadWriteSync, IVideoManager, IMobileListSync
    {
        public const string VideoListName = "AndroidMovie.dat";

        BackupDevice device;
        VideoFolderList folders;

        public VideoManager(BackupDevice device)
        {
            this.device = device;
            folders = new VideoFolderList(this);
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            // The folder list is cleared first, so a reload replaces earlier folders. If the file
            // is missing, the manager ends up with no folders and still reports success.
            folders.ListClear();
            string videoFile = Path.Combine(device.Path, VideoListName);
            if (File.Exists(videoFile))
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver set, the document does not fetch external resources, such as
                // DTDs, that the file references.
                doc.XmlResolver = null;
                doc.Load(videoFile);
                if (doc.DocumentElement != null)
                {
                    long folderId = 0;
                    long videoId = 0;
                    foreach (XmlElement element in doc.DocumentElement.ChildNodes)
                    {
                        string path = element.GetAttribute("subPath");
                        // The card root and subPath are joined without a separator, so root "Card"
                        // and "/DCIM" give "Card/DCIM"; the separator must come from subPath.
                        path = string.Format("{0}{1}", device.StorageInfos.Card.RootPath, path);
                        string category = element.GetAttribute("categoryAttr");
                        MediaFolderCategory mediaCategory = MediaFolderCategory.Unknown;
                        try
                        {
                            // An empty or unknown category name makes Enum.Parse throw
                            // ArgumentException, which leaves the category as Unknown. Names are
                            // matched case-sensitively.
                            mediaCategory = (MediaFolderCategory)Enum.Parse(typeof(MediaFolderCategory), category);
                        }
                        catch (ArgumentException)
                        { }
                        // Folder and video ids are numbered from 0 on each load. The Add methods
                        // of the lists use their own counters, raised past these ids below.
                        VideoFolder folder = new VideoFolder(this, folderId++,
                            path, mediaCategory);
                        folders.ListAdd(folder);

                        foreach (XmlElement videoElement in element.ChildNodes)
                        {
                            // Only the file name of the stored subPath is kept, and the video is
                            // always read from the Movie folder inside the device path. For
                            // example, "/DCIM/clip.mp4" becomes Movie/clip.mp4 under that path.
                            string fileName = Path.GetFileName(videoElement.GetAttribute("subPath"));
                            string fullName = Path.Combine(Path.Combine(device.Path, "Movie"),
                                Path.GetFileName(fileName));
                            Video mp3 = new Video(folder, videoId++, fullName, MediaCategoryType.Video);
                            folder.Items.ListAdd(mp3);
                            mp3.AcceptChanges();
                        }
                        folder.AcceptChanges();
                    }
                    // Example: two folders with 3 and 2 videos get folder ids 0 and 1 and video
                    // ids 0 to 4. folders.maxId becomes 2 and each list's maxId 5, so the next
                    // added folder gets 3 and the next added video in any folder gets 6.
                    folders.maxId = folderId;
                    foreach (VideoFolder folder in folders)
                        folder.Items.maxId = videoId;
                }
            }
            return true;
        }

        public BackupDevice Device
        {
            get { return device; }
        }

        public IVideoFolderList Folders
        {
            get { return folders; }
        }

        /// <summary>
        /// Sums the current item counts of all folders; before a load this is 0.
        /// </summary>
        public int VideoCount
        {
            get
            {
                int count = 0;
                foreach (IVideoFolder folder in folders)
                    count += folder.Items.Count;
                return count;
            }
        }

        public IFavoriteFolders FavoriteFolders
        {
            get { return null; }
        }

        /// <summary>
        /// The list starts with the wildcard "*", followed by specific video extensions.
        /// </summary>
        readonly static string[] supportFileExtensions = new string[] { "*", "mp4", "3gp", "m4v", "mov", "m4p" };
        public string[] SupportFileExtensions
        {
            get { return supportFileExtensions; }
        }

        public IEncodeParams EncodeParams
        {
            // Built anew on each read from the device's screen size.
            get { return EPEncodeParams.Build(device.DeviceInfo.ScreenSize, MediaType.Video, MobilePlatformID.MS_Device); }
        }

        public MediaCapacitability Capacitabilities
        {
            get { return MediaCapacitability.View | MediaCapacitability.Receiving | MediaCapacitability.Backup; }
        }

        protected override bool OnSave(AsyncTask task, object userState)
        {
            throw new NotSupportedException();
        }

        public override MobileSyncSupports SyncSupports
        {
            get { return MobileSyncSupports.CanLoad; }
        }
    }
}
