namespace ZALRELIN.Device
{
    public enum FavoriteSubClass
    {
        None,
        Custom,
        CustomFolder = Custom,
        PhotoAlbum,
        AlbumList,
        AlbumFolder,
        Picture,
        Pic = Picture,
        Photos,
        AllPhotos,
        Camera,
        CameraRoll = Camera,
        Video,
        Videos = Video,
        Ringtone,
        WalkPak,
        CD,
        EQ,
        Relief,
        Faver
    }
}
