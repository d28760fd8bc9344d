/*
 * Exposes the songs that MusicManager loads as an audio list. Entries get in only through the base
 * list's Add, which MusicManager.OnLoad calls for each supported file. Every find and add by path
 * or id declared here throws NotSupportedException. Callers can therefore enumerate the list but
 * cannot search it or place songs on the device through it.
 */
using System;

using ZALRELIN.Device;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
    class MusicList : DataItemList<Music, IAudio>, IAudioList
    {
        /// <summary>
        /// The manager that created this list. It is set once in the constructor and returned by
        /// the MusicManager property.
        /// </summary>
        MusicManager owner;
        public MusicList(MusicManager owner)
        {
            this.owner = owner;
        }
        /// <summary>
        /// 音乐管理器
        /// </summary>
        public MusicManager MusicManager
        {
            get
            {
                return this.owner;
            }
        }

        /// <summary>
        /// 在设备上新增一首歌曲
        /// </summary>
        /// <param name="destFileName"></param>
        /// <returns></returns>
        public IAudio Add(string destFileName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 在设备上新增一首歌曲
        /// </summary>
        /// <param name="destFileName">上机文件名</param>
        /// <param name="category">分类地址</param>
        public IAudio Add(string destFileName, MediaCategoryType category)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 检索指定名称的数据项(全路径名)
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public IAudio Find(string path)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 按照IAudio.IdInDB of Music 检索文件
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IAudio Find(object id)
        {
            throw new NotSupportedException();
        }

        public IAudio Add(string destPath, string destFileName)
        {
            throw new NotSupportedException();
        }
    }
}
