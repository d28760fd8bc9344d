namespace ZALRELIN.Device
{
    /// <summary>
    /// Category of a media folder, album or playlist; the parts name some categories in more than
    /// one way. Backup index files store these names (read back with Enum.Parse).
    /// </summary>
    public enum MediaFolderCategory
    {
        Unknown = 0,
        None = Unknown,
        All = 1,
        Camera = 2,
        CameraRoll = Camera,
        CameraPhotos = Camera,
        CameraFolder = Camera,
        ImageCapture = Camera,
        Library = 3,
        PhotoLibrary = Library,
        Album = Library,
        PhotoStream = 4,
        PhotoShare = 5,
        Category_CamStream = 6,
        Category_CamShortStream = 7,
        Category_Root = All,
        Category_Device = Camera,
        Favorite = 10,
        Category_Favorite = Favorite,
        Colloection = 11,
        Recycle = 12,
        RecentlyDeleted = Recycle,
        Custom = 13,
        CustomFolder = Custom,
        OtherFolder = 14,
        Default = 15,
        Automatic = 16,
        Playlists = 17,
        Audio = 18,
        Movie = 19,
        HiSheSu = 20,
        Hierarchy = 21,
        SmartCategory = 22,
        MediaTypedGroup = 23,
        PhotoTemplate = 24,
        kVideoCategoryLibraryExclude = 25,
        Category_Library = 26,
    }
}
