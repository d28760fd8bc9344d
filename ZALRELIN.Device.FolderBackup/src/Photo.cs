/*
 * A photo on the backup device, built from a full path plus id, media type and times, and linked
 * to its PhotoFolder. The folder's owner leads to the device's FileManager. Assign adds the
 * photo's orientation to what the base class copies.
 */
using System;
using System.Drawing;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.FolderBackup
{
    class Photo : Media<PhotoRecord>, IPhoto
    {
        private PhotoFolder folder;

        /// <summary>
        /// The base receives the full path; the id is written straight into the record because the
        /// Id property here has no setter.
        /// </summary>
        public Photo(PhotoFolder folder, long id, string fullName, MediaType mediaType, DateTime createTime, DateTime modifiedTime) : base(fullName)
        {
            this.folder = folder;
            this.Record.Id = id;
            this.MediaType = mediaType;
            this.AddedTime = createTime;
            this.ModifiedTime = modifiedTime;
        }

        /// <summary>
        /// Reaches the file manager by going from folder to PhotoManager to device, so the folder
        /// must have an owner.
        /// </summary>
        public override FileManager FileManager
        {
            get { return folder.Owner.Device.FileManager; }
        }

        #region IPhoto 成员

        public PhotoOrientation Orientation
        {
            get
            {
                return Record.Orientation;
            }
        }

        #endregion

        #region IDataItem 成员

        public object Id { get { return Record.Id; } }

        #endregion

       #region IMobileObject 成员

       /// <summary>
       /// The base copy runs first; orientation is copied only when the source is an IPhoto, and
       /// other sources leave it unchanged.
       /// </summary>
       public override void Assign(object source)
       {
           base.Assign(source);
           IPhoto src = source as IPhoto;
           if(src != null)
           {
               this.Record.Orientation = src.Orientation;
           }
       }
        #endregion

        #region IPhoto 成员


        public double Longitude
        {
            get { throw new NotSupportedException(); }
        }

        public double Latitude
        {
            get { throw new NotSupportedException(); }
        }

        public Size Resolution
        {
            get { throw new NotSupportedException(); }
        }
        #endregion
    }
}
