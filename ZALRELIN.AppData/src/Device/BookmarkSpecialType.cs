namespace ZALRELIN.Device
{
    public enum BookmarkSpecialType
    {
        None,
        BookmarkBar,
        ReadingList
    }
}
