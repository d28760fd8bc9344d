namespace ZALRELIN.Device
{
    /// <summary>
    /// One media item put into a user album.
    /// </summary>
    public interface IFavoriteItem : IDataItem, IRecoveryDataItem, IObjectIdKeyDataItem, IMobileItemSync
    {
        object FolderId { get; }
        object MediaId { get; }
        IMediaFolder Folder { get; set; }
    }
}
