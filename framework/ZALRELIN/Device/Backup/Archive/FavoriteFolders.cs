namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The albums of an iPhone's photo library, kept in PhotoFavorites.xml with their photos.</summary>
    internal class FavoriteFolders : ArchiveList<FavoriteFolder, IFavoriteFolder, FavoriteRecord>, IFavoriteFolders
    {
        public FavoriteFolders(ArchiveDevice device)
            : base(device, "PhotoFavorites.xml")
        {
        }

        public IFavoriteFolder Add(object defaultFolderId, string name)
        {
            return this.Add(defaultFolderId, FavoriteSubClass.Custom, name);
        }

        public IFavoriteFolder Add(object defaultFolderId, FavoriteSubClass subClass, string name)
        {
            FavoriteRecord record = this.NewRecord();
            record.DefaultFolderId = int.Parse(defaultFolderId.ToString());
            record.SubClass = subClass;
            record.Title = name;
            return this.AddNew(record);
        }

        public IFavoriteFolder Find(object id)
        {
            int value;
            return id != null && int.TryParse(id.ToString(), out value) ? this.FindItem(value) : null;
        }

        protected override FavoriteFolder CreateItem(FavoriteRecord record)
        {
            return new FavoriteFolder(this.Device, this, record);
        }
    }
}
