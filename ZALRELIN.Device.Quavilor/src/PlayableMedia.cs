/*
 * Abstract media item with playback metadata: duration, artist, album, genre and year, plus an id
 * held as a long in the record. Assign copies in layers: the base copies the file and category
 * fields, then this class copies the metadata when the source is an IPlayableMedia.
 */
namespace ZALRELIN.Device.Quavilor
{
    /// <summary>
    /// PlayableMedia
    /// </summary>
    internal abstract class PlayableMedia<T> : Media<T> where T : PlayableMediaRecord, new()
    {
        public PlayableMedia() { }

        public PlayableMedia(string fullName, MediaCategoryType category) : base(fullName)
        {
            // The category is set here because the base constructor takes only the file name.
            Record.Category = category;
        }

        public override void Assign(object source)
        {
            base.Assign(source);
            var playable = source as IPlayableMedia;

            if (playable != null)
            {
                Record.Duration = playable.Duration;

                Record.Artist = playable.Artist;
                Record.Album = playable.Album;
                Record.Genre = playable.Genre;
                Record.Year = playable.Year;
            }
        }

        #region Public Properties

        /// <summary>
        /// The setter unboxes to long, so it must be given a boxed long; a boxed int such as 5
        /// throws InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        public object Id { get { return Record.Id; } set { Record.Id = (long)value; } }
        public double Duration { get { return Record.Duration; } set { Record.Duration = value; } }
        public string Artist { get { return Record.Artist; } set { Record.Artist = value; } }
        public string Album { get { return Record.Album; } set { Record.Album = value; } }
        public string Genre { get { return Record.Genre; } set { Record.Genre = value; } }
        public int Year { get { return Record.Year; } set { Record.Year = value; } }

        #endregion
    }
}
