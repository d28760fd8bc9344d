/*
 * Icon display size: Large is 0 and Small is 1.
 */
using System.Drawing.Drawing2D;
namespace TunesGo
{
    public enum IconSize
    {
        Large,
        Small   
    }
}
