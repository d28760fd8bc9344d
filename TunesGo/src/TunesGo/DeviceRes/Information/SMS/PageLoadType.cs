/*
 * How a page load is positioned: one page up, one page down, or a jump to a set page.
 */
namespace TunesGo.DeviceRes.Information.SMS
{
    public enum PageLoadType   //OffsetLoad 加载表示偏移1页的内容
    {
        PageUp,
        PageDown,
        SetPage
    }
}
