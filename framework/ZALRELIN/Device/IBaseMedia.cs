namespace ZALRELIN.Device
{
    public interface IBaseMedia : IRenamableTitledObject, ITimeObject, IRecoveryDataItem, IMobileItemSync, IThumbnailMedia
    {
        StoreMedium StoreMedium { get; }

        MediaAttributes Attributes { get; }
    }
}
