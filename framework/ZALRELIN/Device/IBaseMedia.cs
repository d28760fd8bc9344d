using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    public interface IBaseMedia : IRenamableTitledObject, ITimeObject, IMobileItemSync, IThumbnailMedia
    {
        StoreMedium StoreMedium { get; }

        MediaAttributes Attributes { get; }
    }
}
