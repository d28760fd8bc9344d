/*
 * Loads the device's video paths into memory and answers queries about them. OnLoad rebuilds the
 * folder list from the path list supplied by the device helper, keeping files whose extension is
 * in a fixed lowercase list and numbering them. The other members expose the folders, a video
 * count summed over the folders, the supported extensions and fixed capability flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device.Base;
using ZALRELIN.Device;

namespace ZALRELIN.Device.BlackBerry
{
    /// <summary>
    /// 视频管理器
    /// </summary>
    partial class VideoManager : ReadSync, IVideoManager
    {
        /// <summary>
        /// 黑莓设备
        /// </summary>
        private BlackBerry10Device device;

        /// <summary>
        /// 视频列表
        /// </summary>
        private VideoFolderList folderList;

        /// <summary>
        /// 支持的视频的扩展名
        /// </summary>
        private List<string> supportExtensionList;

        /// <summary>
        /// 初始化 VideoManager 类的新实例。
        /// </summary>
        /// <param name="device">BlackBerry10Device 设备对象。</param>
        public VideoManager(BlackBerry10Device device)
        {
            this.device = device;
            this.folderList = new VideoFolderList(this);
            this.supportExtensionList = new List<string>();

            // Entries are lowercase with a leading dot because OnLoad lowercases the
            // Path.GetExtension output before a case-sensitive Contains; a new entry written as
            // MP4 or mp4 would never match.
            this.supportExtensionList.AddRange(new string[]
                {
                    ".mp4", ".m4v", ".3gp", ".mpeg", ".mpg", ".dat", ".avi", ".mov", ".asf",".wmv", ".vob", ".mkv", ".flv"
                });
        }

        /// <summary>
        /// 获取视频文件夹列表。
        /// </summary>
        public virtual IVideoFolderList Folders
        {
            get { return folderList; }
        }

        /// <summary>
        /// 获取视频的总数。
        /// </summary>
        public virtual int VideoCount
        {
            get 
            {
                // Recomputed on every read, so it reflects the latest OnLoad without any cached
                // state.
                int count = 0;
                // 循环累积每一个文件夹的的视频数量
                foreach (var item in folderList)
                {
                    count += item.Items.Count;
                }
                return count;
            }
        }

        public BlackBerry10Device Device
        {
            get
            {
                return device;
            }
        }

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.ItemSync | MobileSyncMethods.Append; }
        }

        public string[] SupportFileExtensions
        {
            // ToArray copies, so callers may alter the returned array without changing the
            // supported list.
            get { return supportExtensionList.ToArray(); }
        }

        public IEncodeParams EncodeParams
        {
            // A new parameter object is built on each read from the device's screen size.
            get { return Conversion.EPEncodeParams.Build(this.device.DeviceInfo.ScreenSize, MediaType.Video, MobilePlatformID.BlackBerry); }
        }

        public MediaCapacitability Capacitabilities
        {
            get { return MediaCapacitability.Rename | MediaCapacitability.Delete | MediaCapacitability.Create | MediaCapacitability.View; }
        }


        /// <summary>
        /// 从手机中异步加载视频数据到本地内存中。
        /// </summary>
        /// <param name="task">异步任务</param>
        /// <param name="userState">用户对象</param>
        /// <returns>
        /// 如果加载成功则返回 true，否则返回 false。
        /// </returns>
        protected override bool OnLoad(AsyncTask task, object userState)
        {
            bool res = false;
            // When loading is not allowed, the existing folders are left untouched and false is
            // returned.
            if (device.AllowLoadData)
            {
                // 清空文件列表
                folderList.Clear();

                // 获取视频数组
                var myList = device.MVPHelper.GetVideos();
                string[] preVideoArry = myList.ToArray();

                if (preVideoArry.Length > 0)
                {
                    VideoFolder myFolder = null;
                    int videoId = 0;
                    // 遍历手机中的视频，显示到界面上
                    foreach (var item in preVideoArry)
                    {
                        #region 查看并构建视频文件夹，如果文件夹为空，文件夹添加到文件夹列表
                        // Only the first path creates a folder, named after that path's directory;
                        // every later video goes into the same folder whatever its own directory,
                        // and the folder exists even if the first file's extension is rejected.
                        if (myFolder == null)
                        {
                            myFolder = (VideoFolder)folderList.Add(Path.GetDirectoryName(item), MediaFolderCategory.CustomFolder);
                        }
                        #endregion

                        #region 在文件夹中添加文件
                        // Lowercasing lets clip.MOV match .mov, and a name without an extension
                        // gives an empty string and is skipped. Ids count accepted files only and
                        // restart at 1 on each load, e.g. a.mp4 gets 1, b.txt is skipped and c.MOV
                        // gets 2.
                        if (supportExtensionList.Contains(Path.GetExtension(item).ToLower()))
                        {
                            videoId++;
                            Video myItem = new Video(myFolder, videoId, item);
                            myFolder.Items.Add(myItem);
                        }
                        #endregion
                    }


                    if (myFolder != null)
                    {
                        // Commits the loaded videos; the folder itself is not passed to
                        // AcceptChanges here.
                        myFolder.Items.AcceptChanges();
                    }
                }

                // Returns true whenever loading was allowed, even if the device listed no videos
                // and the folder list is now empty.
                res = true;
               
            }
            return res;
        }

    }
}
