namespace ZALRELIN.Device
{
    public interface IMediaCategory : ITitledObject
    {
        MediaCategoryType CategoryType { get; }
    }
}
