/*
 * The photos of one PhotoFolder. New photos get paths inside the folder and ids from the owning
 * manager. Adding, removing or clearing photos marks an unchanged folder as modified.
 */
using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.FolderBackup
{
    class PhotoList : ObjectKeyMediaList<Photo, IPhoto>, IPhotoList
   {
       PhotoFolder folder;
       public PhotoList(PhotoFolder folder)
       {
           this.folder = folder;
       }

       /// <summary>
       /// One timestamp is used for both the create and the modified time, so they are always equal
       /// for photos added this way.
       /// </summary>
       public IPhoto Add(string destFileName)
       {
           DateTime now = DateTime.Now;
           return Add(destFileName, MediaType.Photo, now, now);
       }

       public IPhoto Add(string destFileName, MediaType mediaType, DateTime createTime, DateTime modifiedTime)
       {
           string fullName = Util.PathCombile(folder.Path, destFileName);
           // The id comes from the manager's counter, not a per-folder one, so photo ids stay
           // unique across all folders.
           Photo item = new Photo(folder, ++folder.Owner.maxId, fullName, mediaType, createTime, modifiedTime);
           this.Add(item);
           return item;
       }

       /// <summary>
       /// Only structural changes flag the folder, and only while it is Original, so a folder that
       /// is already new or modified keeps its state.
       /// </summary>
       protected override void OnItemChanged(DataItemChangeEventArgs e)
       {
           base.OnItemChanged(e);
           switch (e.Action)
           {
               case DataItemAction.Add:
               case DataItemAction.Remove:
               case DataItemAction.Clear:
                   if(folder.ItemState == DataItemState.Original)
                   {
                       folder.SetModified();
                   }
                   break;
           }
       }
   }
}
