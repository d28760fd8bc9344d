using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    public interface IVideoList : IMobileList<IVideo>
    {
        IVideo Add(string destFileName);

        IVideo Add(string destFileName, MediaCategoryType category);
    }
}
