/*
 * Carries one album's id, kind, title and photo count from the constructor to IAlbumInfo readers.
 * The fields are returned exactly as stored, and only Title has a setter.
 */
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    /// <summary>
    /// Immutable album description except Title; the kind and count are kept exactly as given.
    /// </summary>
    public class AlbumInfo : IAlbumInfo
    {
        #region Fields

        private int id;
        private AlbumKind kind;
        private string title;
        private int photoCount;
        #endregion

        #region Constructors

        /// <summary>
        /// No argument is checked, so a null title or a negative photo count is stored and handed
        /// back unchanged.
        /// </summary>
        public AlbumInfo(int id, AlbumKind kind, string title, int photoCount)
        {
            this.id = id;
            this.title = title;
            this.photoCount = photoCount;
            this.kind = kind;
        }
        #endregion

        #region IAlbumInfo

        public int Id
        {
            get { return id; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public int PhotoCount
        {
            get { return photoCount; }
        }

        public AlbumKind Kind
        {
            get { return kind; }
        }

        #endregion
    }
}
