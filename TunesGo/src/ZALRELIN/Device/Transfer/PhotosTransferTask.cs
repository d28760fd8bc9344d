using System;
using System.Collections;
using System.Collections.Generic;

namespace ZALRELIN.Device.Transfer
{
    /// <summary>
    /// Copies the photos, each into the album of the same path on the destination; from another
    /// kind of phone, a camera album's into the destination's camera album, another's into the
    /// album of its title. Onto a destination that keeps its albums as favorites (an iPhone), a
    /// photo not of a camera album goes into its library folder, and a photo into the favorite
    /// albums of the titles of its source folder and favorites.
    /// </summary>
    public class PhotosTransferTask : ContentTransferTask
    {
        private Dictionary<object, IPhotoFolder> folders;

        public PhotosTransferTask(IMobileDevice sourceDevice, IMobileDevice destDevice, TransferOptions options, SyncCompletedHandler completed, object userState)
            : base(sourceDevice, destDevice, options, completed, userState)
        {
        }

        protected override IMobileReadSync SourceData
        {
            get { return this.SourceDevice.PhotoManager; }
        }

        protected override IMobileReadSync DestData
        {
            get { return this.DestDevice.PhotoManager; }
        }

        protected override IEnumerable GetSourceItems()
        {
            return this.Folders.Keys;
        }

        private Dictionary<object, IPhotoFolder> Folders
        {
            get { return this.folders ?? (this.folders = MapFolders<IPhotoFolder, IPhoto>(this.SourceDevice.PhotoManager.Folders, f => f.Items)); }
        }

        protected override bool TransferItem(object item)
        {
            IPhoto photo = (IPhoto)item;
            IPhotoFolder source = this.Folders[photo];
            IPhotoFolderList albums = this.DestDevice.PhotoManager.Folders;
            string path = this.DestFolderPath(source);
            bool favorites = LikeAFavorite(this.DestDevice.PhotoManager);
            IPhotoFolder album = (path != source.Path && source.Category == MediaFolderCategory.Camera ? albums.CameraFolder : null) ?? (favorites && source.Category != MediaFolderCategory.Camera ? albums.GetLibraryFolder() ?? albums.Add(path, MediaFolderCategory.Library) : null) ?? albums.Find(path) ?? albums.Add(path, source.Category);
            IPhoto copy = FindSame(album.Items, photo);
            if (copy == null && !PutMedia(photo, copy = album.Items.Add(photo.FileName, photo.MediaType, photo.AddedTime, photo.ModifiedTime)))
            {
                return false;
            }
            foreach (string title in favorites ? this.AlbumTitles(photo, source) : new string[0])
            {
                IFavoriteFolder favorite = this.FindFavorite(title) ?? this.DestDevice.PhotoManager.FavoriteFolders.Add(album.Id, title);
                if (favorite.Items.FindById(copy.Id) == null)
                {
                    favorite.Items.Add(album.Id, copy.Id);
                }
            }
            return true;
        }

        /// <summary>Whether the photo manager keeps its albums as favorites of its library folder (an iPhone's).</summary>
        private static bool LikeAFavorite(IPhotoManager photos)
        {
            return (photos.Capacitabilities & MediaCapacitability.LikeAFavorite) == MediaCapacitability.LikeAFavorite;
        }

        /// <summary>The albums of the photo on the source: its folder (but a camera album, or the library folder of a source with favorites) and the favorites holding it.</summary>
        private IEnumerable<string> AlbumTitles(IPhoto photo, IPhotoFolder source)
        {
            if (source.Category != MediaFolderCategory.Camera && (!LikeAFavorite(this.SourceDevice.PhotoManager) || source.Category != MediaFolderCategory.Library))
            {
                yield return source.Title;
            }
            foreach (IFavoriteFolder favorite in (IEnumerable)this.SourceDevice.PhotoManager.FavoriteFolders ?? new object[0])
            {
                foreach (IFavoriteItem member in favorite.Items)
                {
                    if (Equals(member.MediaId, photo.Id))
                    {
                        yield return favorite.Title;
                        break;
                    }
                }
            }
        }

        /// <summary>The favorite album of the title on the destination, ignoring case.</summary>
        private IFavoriteFolder FindFavorite(string title)
        {
            foreach (IFavoriteFolder favorite in this.DestDevice.PhotoManager.FavoriteFolders)
            {
                if (string.Equals(favorite.Title, title, StringComparison.OrdinalIgnoreCase))
                {
                    return favorite;
                }
            }
            return null;
        }
    }
}
