namespace ZALRELIN.Device
{
    public interface IBrowserMarkManager
    {
        IBookmarkList Bookmarks { get; }
    }
}
