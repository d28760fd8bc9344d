/*
 * Lets a photo record built from an IPhotoInfo also serve as an IVideo; each IVideo member returns
 * 0 or an empty string, and each setter discards its value.
 */
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    internal class CamPhoto : Photo, IVideo
    {
        #region Constructors

        /// <summary>
        /// Passes null as the folder, so Parent is null and the PhotoManager property returns null.
        /// </summary>
        public CamPhoto(IPhotoInfo photoInfo)
            : base(photoInfo, null)
        {
        }
        #endregion

        #region IVideo

        public double Duration
        {
            get { return 0; }
        }

        public string Artist
        {
            get { return string.Empty; }
            set { }
        }

        public string Album
        {
            get { return string.Empty; }
            set { }
        }

        public string Genre
        {
            get { return string.Empty; }
            set { }
        }

        public int Year
        {
            get { return 0; }
            set { }
        }

        #endregion
    }
}
