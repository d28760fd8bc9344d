/*
 * Scope of a photo export, from a backup or folder down to photos, a category or an album.
 */
namespace TunesGo.DeviceRes.Photo
{
    public enum PhotoExportType
    {
        Backup,
        Folder,
        Photos,
        Category,
        Album
    }
}
