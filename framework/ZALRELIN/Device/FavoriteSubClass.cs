namespace ZALRELIN.Device
{
    /// <summary>
    /// Kind of a user album. The phones' own albums (camera roll, all photos, videos) take 3 and
    /// negative values, which the photo page does not copy as albums.
    /// </summary>
    public enum FavoriteSubClass
    {
        None = 0,
        Custom = 1,
        CustomFolder = Custom,
        PhotoAlbum = 2,
        Camera = 3,
        CameraRoll = Camera,
        AlbumList = 4,
        AlbumFolder = 5,
        Picture = 6,
        Pic = Picture,
        Photos = 7,
        Ringtone = 8,
        WalkPak = 9,
        CD = 10,
        EQ = 11,
        Relief = 12,
        Faver = 13,
        AllPhotos = -1,
        Video = -2,
        Videos = Video
    }
}
