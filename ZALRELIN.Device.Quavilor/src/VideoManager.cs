/*
 * Loads videos from the backup's Video directory. Every directory that directly holds files
 * becomes an OtherFolder, and only files with a listed extension become videos. Ids come from one
 * counter shared across the whole load. Saving writes nothing and returns true.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Base;
using System.IO;

namespace ZALRELIN.Device.Quavilor
{
    internal class VideoManager : ReadWriteSync, IVideoManager
    {
        private QuavilorBackupDevice device;
        private VideoFolderList folders;
        /// <summary>
        /// Lowercase extensions without a dot, used only to filter files during load. This is a
        /// different list from the static one reported by SupportFileExtensions.
        /// </summary>
        private List<string> supportExt;
        private static string[] supportFileExtensions = new string[] { 
            "*", "mp4", "3gp", "m4v", "mov", "m4p" };

        public VideoManager(QuavilorBackupDevice device)
        {
            this.device = device;
            this.folders = new VideoFolderList(this);
            supportExt = new List<string>() { "mpeg", "mpg", "dat", "avi", "mov", "asf", "wmv",
                                "vob","mkv","flv","mp4","3gp","m4v"};
        }


        protected override bool OnSave(AsyncTask task, object userState)
        {
            return true;
        }

        /// <summary>
        /// Starts from an empty folder list and numbers videos from 1 across all folders, because
        /// the same id is passed by reference through the recursion.
        /// </summary>
        protected override bool OnLoad(AsyncTask task, object userState)
        {
            folders.ListClear();

            int id = 0;
            string videoPath = Path.Combine(device.BackupFilePath, "Video");
            GetVideos(videoPath, ref id);
            return true;

        }

        /// <summary>
        /// Depth-first walk: subdirectories are handled before this directory's files. A directory
        /// holding only unlisted files still gets a folder with no videos. For Video/a/x.avi and
        /// Video/b.txt, the Video/a folder gets x.avi as id 1, and the Video folder itself stays
        /// empty.
        /// </summary>
        private void GetVideos(string path, ref int id)
        {
            if (Directory.Exists(path))
            {
                string[] dirs = Directory.GetDirectories(path);
                foreach (string item in dirs)
                {
                    GetVideos(item, ref id);
                }
                string[] files = Directory.GetFiles(path);
                if (files.Length > 0)
                {
                    VideoFolder folder = folders.Add(path, MediaFolderCategory.OtherFolder);
                    foreach (string item in files)
                    {
                        // Comparison is case-insensitive through ToLower, so "clip.MP4" matches
                        // "mp4". A file with no extension yields "" and is skipped.
                        if (supportExt.Contains(Path.GetExtension(item).Trim('.').ToLower()))
                        {
                            Video item2 = new Video(folder, ++id, item, MediaCategoryType.Downloaded);
                            // This uses the list's item overload rather than
                            // VideoList.Add(string), so the video keeps the load-wide id and does
                            // not get the folder's StoreMedium copied in.
                            folder.Items.Add(item2);
                        }
                        else
                        {
                            System.Diagnostics.Trace.WriteLine("video unadd Path:" + item);
                        }
                    }
                    // Accepts the folder's items once all files are added.
                    folder.Items.AcceptChanges();
                }
            }
        }

        protected override bool OnClear(AsyncTask task, object userState)
        {
            this.folders.ListClear();
            return true;
        }

        public QuavilorBackupDevice Device
        {
            get
            {
                return this.device;
            }
        }

        public IVideoFolderList Folders
        {
            get
            {
                return this.folders;
            }
        }

        /// <summary>
        /// Sums the folders' current item counts on each call.
        /// </summary>
        public int VideoCount
        {
            get
            {
                int num = 0;
                foreach (IVideoFolder folder in this.folders)
                {
                    num += folder.Items.Count;
                }
                return num;
            }
        }

        public IFavoriteFolders FavoriteFolders
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// The static list, which includes "*" and differs from the extensions used when loading.
        /// </summary>
        public string[] SupportFileExtensions
        {
            get
            {
                return supportFileExtensions;
            }
        }

        /// <summary>
        /// Built anew on every read from the device's screen size.
        /// </summary>
        public IEncodeParams EncodeParams
        {
            get
            {
                return ZALRELIN.Conversion.EPEncodeParams.Build(device.DeviceInfo.ScreenSize,
                    MediaType.Video, MobilePlatformID.GalaxyS);

            }
        }

        public MediaCapacitability Capacitabilities
        {
            get
            {
                return MediaCapacitability.Read | MediaCapacitability.Write | MediaCapacitability.Stream;
            }
        }
    }
}
