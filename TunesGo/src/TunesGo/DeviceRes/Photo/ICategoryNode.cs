/*
 * Photo node bound to one media folder category, exposed read-only.
 */
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Photo
{
    public interface ICategoryNode : IResNode
    {
        MediaFolderCategory Category { get; }
    }
}
