namespace ZALRELIN.Device
{
    /// <summary>
    /// An album the user made on the phone.
    /// </summary>
    public interface IFavoriteFolder : IPhotoAlbum
    {
        object DefaultFolderId { get; }
        IFavoriteItems Items { get; }
        FavoriteSubClass SubClass { get; }
        object CoverMediaId { get; set; }
    }
}
