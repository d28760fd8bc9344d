namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The photos of an album, found and taken out by the id of the photo.</summary>
    internal class FavoriteItems : DataItemList<FavoriteItem, IFavoriteItem>, IFavoriteItems
    {
        private readonly FavoriteFolder folder;

        public FavoriteItems(FavoriteFolder folder)
        {
            this.folder = folder;
        }

        public IFavoriteItem Add(object folderId, object photoId)
        {
            int id = 0;
            foreach (IFavoriteItem item in this)
            {
                id = System.Math.Max(id, (int)item.Id);
            }
            FavoriteItem added = new FavoriteItem(this.folder, new FavoriteItemRecord { Id = id + 1, FolderId = int.Parse(folderId.ToString()), MediaId = int.Parse(photoId.ToString()) });
            base.Add(added);
            return added;
        }

        public IFavoriteItem FindById(object id)
        {
            foreach (IFavoriteItem item in this)
            {
                if (item.MediaId.ToString() == id.ToString())
                {
                    return item;
                }
            }
            return null;
        }

        public bool RemoveById(object id)
        {
            IFavoriteItem item = this.FindById(id);
            return item != null && this.Remove(item);
        }
    }
}
