/*
 * A favorite entry that links a folder id to a media id. The ids live in a FavoriteItemRecord, and
 * the entry keeps a reference to its owning FavoriteFolder.
 */
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.FolderBackup
{
   class FavoriteItem : DeviceObject<FavoriteItemRecord>, IFavoriteItem
    {
       FavoriteFolder folder;

       public FavoriteItem(FavoriteFolder folder)
       {
           this.folder = folder;
       }

       public FavoriteItem(FavoriteFolder folder, FavoriteItemRecord record)
           :this (folder)
       {
           this.Record = record;
       }

       #region IFavoriteItem 成员

       /// <summary>
       /// Like FolderId and MediaId below, the setter unboxes to long, so callers must pass a boxed
       /// long.
       /// </summary>
       public object Id
       {
           get { return this.Record.Id; }
           set { this.Record.Id = (long)value; }
       }

       public object FolderId
       {
           get { return this.Record.FolderId; }
           set { this.Record.FolderId = (long)value; }
       }

       public object MediaId
       {
           get { return this.Record.MediaId; }
           set { this.Record.MediaId = (long)value; }
       }

       /// <summary>
       /// Order, Media and Folder are plain auto-properties held on this object only; they are not
       /// part of FavoriteItemRecord.
       /// </summary>
       public int Order { get; set; }

       public IMedia Media { get; set; }

       public IMediaFolder Folder { get; set; }

       #endregion
    }
}
