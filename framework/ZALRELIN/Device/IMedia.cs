namespace ZALRELIN.Device
{
    public interface IMedia : IFileMedia, IObjectIdKeyDataItem
    {
        MediaCategoryType Category { get; }
    }
}
