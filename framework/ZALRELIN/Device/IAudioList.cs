using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    public interface IAudioList : IMobileList<IAudio>
    {
        IAudio Add(string destFileName);

        IAudio Add(string destFileName, MediaCategoryType category);

        IAudio Find(object id);

        IAudio Find(string path);
    }
}
