/*
 * Which apps a list shows; numbering starts at 1, so zero matches no member.
 */
namespace TunesGo.DeviceRes.App
{
    public enum AppShowType
    {
        Custom = 1,
        System,
        All
    };
}
