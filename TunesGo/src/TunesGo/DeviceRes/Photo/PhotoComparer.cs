using System.Collections.Generic;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Photo
{
    /// <summary>Newest photos first, by the time they were added.</summary>
    public class PhotoComparer : IComparer<IPhoto>
    {
        public int Compare(IPhoto x, IPhoto y)
        {
            return y.AddedTime.CompareTo(x.AddedTime);
        }
    }
}
