namespace ZALRELIN.Device
{
    /// <summary>
    /// Category of a playable or visual media item; the parts name some categories in more than
    /// one way.
    /// </summary>
    public enum MediaCategoryType
    {
        Unknown = 0,
        None = Unknown,
        Music = 1,
        Audio = Music,
        Song = Music,
        Playable = Music,
        Video = 2,
        General = Video,
        Movie = 3,
        HomeVideo = 4,
        MoviesHome = HomeVideo,
        MusicVideo = 5,
        PurchasedMusicVideo = 6,
        TVShow = 7,
        Trailer = 8,
        TimelapseVideo = 9,
        Downloaded = 10,
        Podcast = 11,
        AudioBook = 12,
        Audiobook = AudioBook,
        iTunesU = 13,
        ITunesU = iTunesU,
        Voice = 14,
        Ringtone = 15,
        ToneAlert = Ringtone,
        Radio = 16,
        Photo = 17,
        Image = Photo,
        ImageCameraRoll = 18,
        Other = 19,
        All = 20,
        kMediaCategoryLibraryExclude = 21,
    }
}
