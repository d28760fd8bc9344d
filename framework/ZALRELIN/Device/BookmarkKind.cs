namespace ZALRELIN.Device
{
    public enum BookmarkKind
    {
        System,
        Preset,
        Bookmarkbar
    }
}
