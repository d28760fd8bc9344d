namespace ZALRELIN.Device
{
    public enum PlaylistType
    {
        PlaylistNone = 0,
        Common = 1,
        Standard = Common,
        PlaylistSmart = 2,
    }
}
