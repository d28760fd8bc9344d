namespace ZALRELIN.Device
{
    public enum BookmarkType
    {
        Item,
        Dirent,
        Folder = Dirent,
        ReadingListItem
    }
}
