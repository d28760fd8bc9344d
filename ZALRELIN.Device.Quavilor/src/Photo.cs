/*
 * Models one photo or video file as a media record with an owning PhotoFolder. A record is filled
 * either straight from constructor arguments or from an IPhotoInfo through Assign. Assign derives
 * the file name, extension, media type and MIME type from the info. Folder-dependent members reach
 * the PhotoManager and the device file manager through the parent folder, while location and
 * resolution are fixed at zero.
 */
using System;
using System.Drawing;
using System.IO;
using ZALRELIN.Common;

using DORLAVIO.Localization;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    internal class Photo : Media<Photo.PhotoRecord>, IPhoto
    {
        #region Constructors

        public Photo(int id, string name, string path, DateTime createTime, MediaType mediaType)
        {
            // Unlike Assign, this path sets no Size, MimeType or StoreMedium; the extension is the
            // part after the dot, so "a/b.JPG" yields "JPG" with its case kept.
            this.Record = new PhotoRecord()
            {
                id = id,
                Title = name,
                FileName = System.IO.Path.GetFileName(path),
                Extension = System.IO.Path.GetExtension(path).TrimStart(new char[] { '.' }),
                Path = path,
                AddedTime = createTime,
                MediaType = mediaType,
            };
        }

        public Photo(IPhotoInfo photoInfo, PhotoFolder folder)
        {
            Assign(photoInfo);
            this.folder = folder;
        }

        internal void Assign(IPhotoInfo photoInfo)
        {
            this.Record.id = photoInfo.Id;
            this.Record.AddedTime = photoInfo.CreateTime;
            this.Record.Extension = System.IO.Path.GetExtension(photoInfo.Path).TrimStart(new char[] { '.' });
            this.Record.Title = photoInfo.Title;
            this.Record.FileName = System.IO.Path.GetFileName(photoInfo.Path);
            Record.StoreMedium = StoreMedium.Memory;
            // PhotoType values other than Photo and Video leave MediaType unchanged.
            switch (photoInfo.Type)
            {
                case PhotoType.Photo:
                    Record.MediaType = MediaType.Image;
                    break;
                case PhotoType.Video:
                    Record.MediaType = MediaType.Video;
                    break;
            }

            // An empty Path keeps the record's earlier path instead of overwriting it.
            if (!string.IsNullOrEmpty(photoInfo.Path))
            {
                this.Record.Path = photoInfo.Path;
            }

            this.Record.photoType = photoInfo.Type;
            this.Record.Size = photoInfo.Size;

            // Runs last because it reads the Extension set above.
            this.Record.MimeType = MimeTypes.MimeTypeByExtension(this.Record.Extension);
        }

        internal void Assign(int id)
        {
            Record.id = id;
        }

        internal void ResetNewAdded()
        {
            // Clears only the NewAdded bit; any other flags in attrs are kept.
            this.attrs &= ~MediaAttributes.NewAdded;
        }
        #endregion

        #region Fields

        private PhotoFolder folder;
        private MediaAttributes attrs = MediaAttributes.None;
        #endregion

        #region Properties

        public PhotoFolder Parent
        {
            get
            {
                return folder;
            }

            internal set
            {
                folder = value;
            }
        }

        public PhotoManager PhotoManager
        {
            get
            {
                // Returns null when the photo has no folder, as for a CamPhoto.
                if (this.folder != null)
                {
                    return this.folder.PhotoManager;
                }

                return null;
            }
        }

        public override FileManager FileManager
        {
            get { return folder.PhotoManager.Device.FileManager; }
        }

        #endregion

        #region IObjectIdKeyDataItem

        object IObjectIdKeyDataItem.Id
        {
            // Boxes the int Id; PhotoList.Find unboxes ids as int to match it.
            get { return this.Id; }
        }

        #endregion

        #region IPhoto

        public int Id
        {
            get { return this.Record.id; }
        }

        public PhotoOrientation Orientation
        {
            get { return this.Record.orientation; }
        }

        public PhotoType PhotoType
        {
            get { return Record.photoType; }
        }

        public int FolderId
        {
            get { return Parent.Id; }
        }

        /// <summary>
        /// Location is always reported as 0 for both coordinates, and Resolution below as a 0 by 0
        /// size.
        /// </summary>
        public double Longitude
        {
            get { return 0; }
        }

        public double Latitude
        {
            get { return 0; }
        }

        public Size Resolution
        {
            get 
            {
                    return new Size(0, 0);
            }
        }

        #endregion

        #region Private classes and structs

        /// <summary>
        /// photoType keeps the raw PhotoType, while the base MediaType field holds the value Assign
        /// maps from it.
        /// </summary>
        public class PhotoRecord : MediaRecord
        {
            public PhotoRecord() { }

            public int id;
            public PhotoOrientation orientation;
            public PhotoType photoType;
        }
        #endregion
    }
}
