using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Flags of a media item or folder; the parts name some flags in more than one way.
    /// </summary>
    [Flags]
    public enum MediaAttributes
    {
        None = 0,
        Normal = 0x1,
        Readable = 0x2,
        Writeable = 0x4,
        Editable = Writeable,
        Changeable = Writeable,
        FolderAttrAddItem = Writeable,
        ReadOnly = 0x8,
        Hidden = 0x10,
        FolderAttrHideable = Hidden,
        NewAdded = 0x20,
        NewAdd = NewAdded,
        NewSent = 0x40,
        Custom = 0x80,
        HasThumbnail = 0x100,
        Thumbnail = HasThumbnail,
        ThumbnailInternal = 0x200,
        HasPath = 0x400,
        HasMimeType = 0x800,
        HasExtension = 0x1000,
        Renamable = 0x2000,
        FolderAttrRenameable = Renamable,
        Removable = 0x4000,
        CanDelete = 0x8000,
        FolderAttrDeleteable = CanDelete,
        Moveable = 0x10000,
        Livable = 0x20000,
        ContainSelected = 0x40000,
        ContainPicture = 0x80000,
        Library = 0x100000,
        NotExists = 0x200000,
    }
}
