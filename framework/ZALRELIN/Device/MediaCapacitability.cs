using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// What a media manager can do; the parts name some abilities in more than one way.
    /// </summary>
    [Flags]
    public enum MediaCapacitability
    {
        None = 0,
        Read = 0x1,
        Write = 0x2,
        Delete = 0x4,
        CanDelete = Delete,
        Create = 0x8,
        CanAdd = Create,
        Modify = 0x10,
        CanModify = Modify,
        Edit = Modify,
        Rename = 0x20,
        View = 0x40,
        Browsable = View,
        Stream = 0x80,
        IO = 0x100,
        Enumerate = 0x200,
        ExportToPc = 0x400,
        ExportToDevice = 0x800,
        Receiving = 0x1000,
        Backup = 0x2000,
        Sync = 0x4000,
        Capture = 0x8000,
        Folder = 0x10000,
        Support_Folder = Folder,
        Photo = 0x20000,
        HasPhoto = Photo,
        Video = 0x40000,
        HasVideo = Video,
        Favorite = 0x80000,
        HasFavorite = Favorite,
        LikeAFavorite = Favorite,
        BasedFilesystem = 0x100000,
        SupportPhotoStream = 0x200000,
        SupportErase = 0x400000,
        Transcode = 0x800000,
        Metadata = 0x1000000,
        Category = 0x2000000,
        SmartCategory = 0x4000000,
        AutoConvertUnrecognizedFile = 0x8000000,
        Transfer = 0x10000000,
        All = 0x1FFFFFFF,
    }
}
