/*
 * Holds the videos of one folder and remembers that folder. Both path-based Add overloads throw
 * NotSupportedException, so items are added through the base list's Add with a ready Video object,
 * as VideoManager.OnLoad does.
 */
using System.Data.SQLite;
using ZALRELIN.Device.Base;
using ZALRELIN.Device;


namespace ZALRELIN.Device.BlackBerry
{
    /// <summary>
    /// 视频文件列表
    /// </summary>
    internal partial class VideoList : DataItemList<Video, IVideo>, IVideoList
    {
        /// <summary>
        /// 所属的视频文件夹
        /// </summary>
        private VideoFolder folder;

        /// <summary>
        /// 初始化VideoList类的新实例。
        /// </summary>
        /// <param name="folder">VideoFolder对象。</param>
        public VideoList(VideoFolder folder)
        {
            this.folder = folder;
        }

        public IVideo Add(string destFileName)
        {
            throw new System.NotSupportedException();
        }

        public IVideo Add(string destFileName, MediaCategoryType category)
        {
            throw new System.NotSupportedException();
        }
    }
}
