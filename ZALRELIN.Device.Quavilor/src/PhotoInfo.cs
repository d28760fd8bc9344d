/*
 * Read-only record of one photo: the constructor stores id, title, path, creation time, type and
 * size, and the IPhotoInfo getters return those values unchanged. Nothing in the class validates
 * or changes them after construction.
 */
using System;

namespace ZALRELIN.Device.Quavilor
{
    public class PhotoInfo: IPhotoInfo
    {
        private int id;

        private String title;

        private String path;

        private DateTime createTime;

        private PhotoType type;

        private long size;

        public PhotoInfo(int id, string title, string path, DateTime createTime, PhotoType type, long size)
        {
            // Arguments are stored as given, so a null title or path is kept and returned as null.
            this.id = id;
            this.title = title;
            this.path = path;
            this.createTime = createTime;
            this.type = type;
            this.size = size;
        }

        #region IPhotoInfo memembers
        public int Id
        {
            get { return id; }
        }

        public string Title
        {
            get { return title; }
        }

        public string Path
        {
            get { return path; }
        }

        public DateTime CreateTime
        {
            get { return createTime; }
        }

        public PhotoType Type
        {
            get { return type; }
        }

        public long Size
        {
            get { return size; }
        } 
        #endregion
    }
}
