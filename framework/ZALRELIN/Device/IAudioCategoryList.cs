using System.Collections;

namespace ZALRELIN.Device
{
    public interface IAudioCategoryList : ICollection
    {
        IAudioCategory this[int index] { get; }
    }
}
