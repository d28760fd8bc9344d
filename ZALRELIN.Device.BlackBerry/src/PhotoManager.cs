/*
 * Builds the photo view of a BlackBerry device. PhotoManager loads every file record from the
 * device's file manager and keeps those whose local file has a known image extension. It groups
 * the kept records by the directory of their device path and turns each group into a PhotoFolder
 * holding Photo items, with sizes and times read from the local files. FavoriteFolders, Favorite,
 * FavoriteItems and FavoriteItem model albums of photos keyed by folder and photo ids, but loading
 * favorites only empties the list, and their saves return null or throw. PhotoFolderList numbers
 * folders as they are added and finds them by category or by path, ignoring case.
 */
using System;
using System.Collections.Generic;

using IO=System.IO;
using System.Diagnostics;

using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
    ///////////////////////////////////////////////////////////////////////////
    // PhotoManager Class ///////////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////
    internal class PhotoManager : ReadSync, IPhotoManager
    {
        /// <summary>
        /// Reported to callers through SupportFileExtensions; it starts with a "*" entry, unlike
        /// supportExt, which LoadPhoto and GetPhotos use to filter files.
        /// </summary>
        static string[] supportFileExtensions = new string[] {"*","jpg", "jpeg","gif", "png", "bmp", "wbmp", "tif", "tiff"};
        BlackBerryDevice device;
        PhotoFolderList folderList;
        FavoriteFolders favorites;

        /// <summary>
        /// Lower-case extensions without the dot; candidate extensions are trimmed of dots and
        /// lower-cased before the lookup, so "Photo.JPG" matches "jpg".
        /// </summary>
        List<string> supportExt = new List<string> { "jpg", "jpeg", "gif", "png", "bmp", "wbmp", "tif", "tiff" };

        public PhotoManager(BlackBerryDevice device)
        {
            this.device = device;
            this.folderList = new PhotoFolderList(this);
            this.favorites = new FavoriteFolders(this);
        }

        public PhotoFolderList Folders
        {
            get { return folderList; }
        }
        
        #region IPhotoManager Members
        IPhotoFolderList IPhotoManager.Folders
        {
            get { return folderList; }
        }

        IFavoriteFolders IFavoriteManager.FavoriteFolders
        {
            get { return favorites; }
        }


        public FavoriteFolders Favorites
        {
            get { return favorites; }
        }

        public int PhotoCount
        {
            get
            {
                // Sums item counts over all folders, so it reflects the last load; a list with no
                // folders gives 0.
                int count = 0;
                foreach (PhotoFolder folder in this.folderList)
                {
                    count += folder.Items.Count;
                }
                return count;
            }
        }

        public int LibraryPhotoCount
        {
            get
            {
                int count = 0;
                // Only the first folder whose category is Album is counted, and the result is 0
                // when no such folder exists.
                PhotoFolder folder = this.folderList.LibraryFolder;
                if (folder != null)
                {
                    count = folder.Items.Count;
                }

                return count;
            }
        }

        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            throw new NotSupportedException();
        }

        public MobileSyncMethods SupportSyncMethods
        {
            get { return MobileSyncMethods.None; }
        }

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        public IFavoriteFolders FavoriteFolders
        {
            get { return this.favorites; }
        }

        public IAsyncTask ClearAll(SyncCompletedHandler callback, object userState)
        {
            throw new NotSupportedException();
        }
        
        public IAsyncTask PrepareSave(PurposeOfPrepareSave purpose, SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        public string[] SupportFileExtensions
        {
            // The shared static array itself is returned, so any change a caller makes to it is
            // seen by every PhotoManager.
            get { return supportFileExtensions; }
        }


        public IEncodeParams EncodeParams
        {
            // No encoding parameters are offered; callers get null.
            get { return null; }
        }

        public BlackBerryDevice Device
        {
            get { return this.device; }
        }

        private void LoadFavoriteFolders() 
        {   
        }

        public MediaCapacitability Capacitabilities
        {
            get { return MediaCapacitability.CanAdd | MediaCapacitability.CanDelete | MediaCapacitability.CanModify; }
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {            
            return LoadPhoto();
        }

        protected bool LoadPhoto()
        {
            // The folder list is cleared first, so each load rebuilds the folders from scratch
            // instead of merging with the previous result.
            this.folderList.ListClear();
            // syncState stays Loading while records are read and grouped, and becomes Loaded only
            // after the last folder is built.
            base.syncState = SyncState.Loading;
            var records = this.Device.FileManager.LoadContent<BlackBerry.Serialization.FileRecord>();

            // Maps a device directory to its records in the order they are met; all grouping is
            // done before any PhotoFolder is created.
            Dictionary<string, List<BlackBerry.Serialization.FileRecord>> folders = new Dictionary<string, List<BlackBerry.Serialization.FileRecord>>();
            if (records != null)
            {
                foreach (BlackBerry.Serialization.FileRecord record in records)
                {

                    // Records without a local path are skipped, since a photo's size and time are
                    // read from the local copy.
                    if (!string.IsNullOrEmpty(record.LocalPath))
                    {
                        // GetExtension keeps the leading dot, which Trim removes; a name with no
                        // extension, such as "notes", gives an empty string and is skipped below.
                        string ext = IO.Path.GetExtension(record.LocalPath).Trim(new char[] { '.' });
                        if (!string.IsNullOrEmpty(ext))
                        {
                            if (supportExt.Contains(ext.ToLower()))
                            {
                                // Grouping uses the record's device path, while the filter above
                                // and the photo data below use its local path; a record whose Path
                                // names a file in a directory called camera joins the group keyed
                                // by that directory's path.
                                string name = IO.Path.GetDirectoryName(record.Path);
                                if (!folders.ContainsKey(name))
                                {
                                    folders.Add(name, new List<BlackBerry.Serialization.FileRecord> { record });
                                }
                                else
                                {
                                    folders[name].Add(record);
                                }
                            }
                        }
                    }
                }

                if (folders.Count > 0)
                {
                    // Photo ids start at 1 on every load and run on across folders; with two
                    // folders holding 3 and 2 photos, the ids are 1 to 3 and then 4 and 5.
                    int id = 0;                    
                    foreach (var folder in folders)
                    {
                        // Only the last segment of the directory is compared, lower-cased, so a
                        // directory named Camera or CAMERA becomes the camera folder and any other
                        // name gets None.
                        var tmp = IO.Path.GetFileName(folder.Key).ToLower();
                        MediaFolderCategory category = MediaFolderCategory.None;                        
                        if (tmp == "camera")
                        {
                            category = MediaFolderCategory.CameraPhotos;
                        }                        
                        // The folder is added before its photos, and each photo records this
                        // folder as its parent.
                        var _folder = folderList.Add(folder.Key, category);

                        foreach (var item in folder.Value)
                        {
                            var localfile = new IO.FileInfo(item.LocalPath);
                            // The name is the file name without its extension, and the creation
                            // time and length come from the local file; that file must exist,
                            // because FileInfo.Length throws FileNotFoundException otherwise.
                            var photo = new Photo(new PhotoInfo(++id, IO.Path.GetFileNameWithoutExtension(localfile.Name), item.LocalPath, localfile.CreationTime,
                                     PhotoType.Photo, localfile.Length), _folder);
                            _folder.Items.Add(photo);
                        }
                        // Both the item list and the folder are marked unchanged once filled, so
                        // the loaded state becomes the baseline for change tracking.
                        _folder.Items.AcceptChanges();
                        _folder.AcceptChanges();
                    }
                }
            }

            // The method reports success even when no records were returned and no folders were
            // built.
            base.syncState = SyncState.Loaded;
            return true;
        }

        /// <summary>
        /// Walks a local directory tree depth first: subdirectories are handled before a
        /// directory's own files, so nested folders enter the list before their parent. A directory
        /// holding any files becomes a folder even if none of them is an image, and id carries the
        /// running photo number across the recursive calls.
        /// </summary>
        private void GetPhotos(ref int id, string photoPath)
        {
            if (IO.Directory.Exists(photoPath))
            {
                string[] directories = IO.Directory.GetDirectories(photoPath);
                foreach (string directory in directories)
                {
                    this.GetPhotos(ref id, directory);
                }

                var files = IO.Directory.GetFiles(photoPath);
                if (files.Length > 0)
                {
                    var category = MediaFolderCategory.None;
                    var tmp = IO.Path.GetFileName(photoPath).ToLower();
                    if(tmp == "camera")
                    {
                        category = MediaFolderCategory.CameraPhotos;
                    }
                    var folder = folderList.Add(photoPath, category);

                    foreach (var file in files)
                    {
                        if (supportExt.Contains(IO.Path.GetExtension(file).Trim(new char[] { '.' }).ToLower()))
                        {
                            IO.FileInfo info = new IO.FileInfo(file);
                            Photo photo = new Photo(new PhotoInfo(++id, IO.Path.GetFileNameWithoutExtension(info.Name), file, info.CreationTime, PhotoType.Photo,
                                    info.Length), folder);

                            folder.Items.Add(photo);
                        }
                        else
                        {
                            // Files with other extensions are only traced, not added.
                            Trace.WriteLine("photo unadd path:" + file);
                        }
                    }

                    folder.Items.AcceptChanges();
                    folder.AcceptChanges();
                }
            }
        }

        #endregion

    }
    
    #region FavoriteFolders
    ///////////////////////////////////////////////////////////////////////////
    // FavoriteFolders Class ////////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////
    internal class FavoriteFolders : ReadSyncDataItemList<Favorite, IFavoriteFolder>, IFavoriteFolders
    {
        internal PhotoManager photoMgr;

        ///////////////////////////////////////////////////////////////////////
        public FavoriteFolders(PhotoManager photoMgr)
        {
            this.photoMgr = photoMgr;
        }

        ///////////////////////////////////////////////////////////////////////
        public IAsyncTask Save(SyncCompletedHandler callback, object userState)
        {
            // Returns null instead of a task, as does the three-argument Save, so callers must
            // check the result before using it.
            return null;
        }

        ///////////////////////////////////////////////////////////////////////
        public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
        {
            return null;
        }

        ///////////////////////////////////////////////////////////////////////
        public IFavoriteFolder Add(object defaultFolderId, string name)
        {
            // defaultFolderId must be a boxed int: unboxing a boxed long or any other type throws
            // InvalidCastException, and null throws NullReferenceException.
            Favorite newFavorite = new Favorite(this, (int)defaultFolderId, name);

            base.Add(newFavorite);

            return newFavorite;
        }
        
        ///////////////////////////////////////////////////////////////////////
        IFavoriteFolder IFavoriteFolders.Find(object id)
        {
            // The id may be a boxed int or a boxed long.
            return Find(Convert.ToInt64(id));
        }

        ///////////////////////////////////////////////////////////////////////
        public IFavoriteFolder Find(long id)
        {
		    // Linear scan that returns the first favorite whose int id equals the long argument,
		    // or null.
		    foreach (Favorite item in this)
		    {
		        if (item.Id == id)
		        {
		            return item;
		        }
		    }
			return null;
        }

        public MobileSyncMethods SupportSyncMethods
        {
            get 
            {
                return MobileSyncMethods.Load;
            }
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            this.ListClear();
            // Nothing is read; after a load this list is always empty.
            return true;
        }


        #region IFavoriteFolders Members


        public IFavoriteFolder Add(object defaultFolderId, FavoriteSubClass subClass, string name)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    ///////////////////////////////////////////////////////////////////////////
    // Favorite Class ///////////////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////
    internal class Favorite : DataItem<Favorite.ItemRecord>, IFavoriteFolder, IPhotoAlbum
    {
        FavoriteFolders parent;
        /// <summary>
        /// Each favorite owns its FavoriteItems, created in both constructors with this favorite as
        /// owner.
        /// </summary>
        FavoriteItems items;
        /// <summary>
        /// Starting flags for every favorite; the album constructor replaces them with None through
        /// Assign, and the name constructor adds Custom.
        /// </summary>
        MediaAttributes attrs = MediaAttributes.None |
            MediaAttributes.ReadOnly | MediaAttributes.Thumbnail | MediaAttributes.ThumbnailInternal;

        ///////////////////////////////////////////////////////////////////////
        public Favorite(FavoriteFolders parent, int defaultFolderId, IAlbumInfo albumInfo)
        {
            // Assign clears attrs to None and copies the id and title from the album, so a
            // favorite built from an album carries no attribute flags.
            Assign(albumInfo);
            this.Record.defaultfolderid = defaultFolderId;
            this.items = new FavoriteItems(this);
            this.parent = parent;
        }

        ///////////////////////////////////////////////////////////////////////
        public Favorite(FavoriteFolders parent, int defaultFolderId, string name)
        {
            this.attrs = attrs | MediaAttributes.Custom;
            // A favorite made by name has id 0 until Assign(int) sets one.
            this.Record = new ItemRecord() {defaultfolderid = defaultFolderId, title = name};
            this.items = new FavoriteItems(this);
            this.parent = parent;
        }
        
        ///////////////////////////////////////////////////////////////////////
        internal void Assign(IAlbumInfo albumInfo)
        {
            attrs = MediaAttributes.None;

            this.Record.id = albumInfo.Id;
            this.Record.title = albumInfo.Title;
        }

        internal void Assign(int id)
        {
            this.Record.id = id;
        }

        internal void ResetNewAdded()
        {
            // Clears only Custom and leaves the other flags as they are.
            attrs &= ~MediaAttributes.Custom;
        }

        //######################################################################
        // IFavoriteFolder Members //////////////////////////////////////////////
        //######################################################################
        #region IFavoriteFolder Members
        object IObjectIdKeyDataItem.Id
        {
            get { return Record.id; }
        }

        public int Id
        {
            get { return Record.id; }
        }

        object IFavoriteFolder.DefaultFolderId
        {
            get { return Record.defaultfolderid; }
        }
        
        public int DefaultFolderId
        {
            get { return Record.defaultfolderid; }
        }
        #endregion

        #region IBaseFolder Members
        public string Title
        {
            get { return Record.title; }
            set { Record.title = value; }
        }

        public MediaFolderCategory Category
        {
            get { return MediaFolderCategory.Colloection; }
        }

        public MediaFolderKind Kind
        {
            get { return MediaFolderKind.Item; }
        }

        IFavoriteItems IFavoriteFolder.Items
        {
            get { return items; }
        }

        public FavoriteItems Items
        {
            get { return items; }
        }

        public MediaAttributes Attributes
        {
            get { return attrs; }
        }
        #endregion

        #region IFavoriteFolder Members
        public FavoriteFolders Parent
        {
            get { return parent; }
        }
        #endregion

        #region IMobileItemSync Members
        public IAsyncTask Save(SyncItemCompletedHandler callback, object userState)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region IThumbnailMedia Members
        public IAsyncTask GetThumbnail(IFileConsumer storage, System.Drawing.Size resolution, SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        public IAsyncTask SetThumbnail(IFileProvider provider, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region IPhotoAlbum Members

        public FavoriteSubClass SubClass
        {
            // Every favorite reports Custom here, whichever constructor built it, while the Custom
            // attribute flag depends on the constructor.
            get { return FavoriteSubClass.Custom; }
        }

        public object CoverMediaId
        {
            get {
                throw new NotImplementedException(); }
            set {
                throw new NotImplementedException(); }
        }
        #endregion


        #region DataRecord
        ///////////////////////////////////////////////////////////////////////
        public class ItemRecord : DataRecord
        {
            public int id;
            public int defaultfolderid;
            public string title;
        }
        #endregion
    }

    ///////////////////////////////////////////////////////////////////////////
    // FavoriteItems Class //////////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////
    internal class FavoriteItems : DataItemList<FavoriteItem, IFavoriteItem>, IFavoriteItems
    {
        Favorite owner;

        internal FavoriteItems(Favorite owner)
        {
            this.owner = owner;
        }
        
        #region IFavoriteCollection Members
        IFavoriteItem IFavoriteItems.Add(object folderId, object photoId)
        {
            // Both arguments must be boxed ints; the unboxing casts throw for any other type.
            return Add((int)folderId, (int)photoId);
        }

        public IFavoriteItem Add(int folderId, int photoId)
        {
            // New items get order 0 from the three-argument FavoriteItem constructor.
            IFavoriteItem item = new FavoriteItem(owner, folderId, photoId);
            Add(item);

            return item;
        }

        IFavoriteItem IFavoriteItems.FindById(object id)
        {
            // id must be a boxed FavoriteItemId; a match needs both its photo part and its folder
            // part to be equal.
            return FindById((FavoriteItem.FavoriteItemId)id);
        }

        public IFavoriteItem FindById(FavoriteItem.FavoriteItemId id)
        {
            foreach (IFavoriteItem i in this)
            {             
                if (((FavoriteItem.FavoriteItemId)i.Id) == id)
                {
                    return i;
                }
            }
            return null;
        }

        public bool RemoveById(object id)
        {
            throw new NotImplementedException();
        }


        #endregion
    }

    ///////////////////////////////////////////////////////////////////////////
    // FavoriteItem Class ///////////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////
    internal class FavoriteItem : DataItem<FavoriteItem.ItemRecord>, IFavoriteItem
    {
        IMedia media;
        IMediaFolder folder;
        Favorite parent;

        ///////////////////////////////////////////////////////////////////////
        public FavoriteItem(Favorite parent, int folderId, int photoId, int order)
        {
            // The key pairs the photo id with the folder id, so the same photo placed in two
            // folders gives two distinct keys; folderid and mediaId repeat those parts for direct
            // reading.
            Record = new FavoriteItem.ItemRecord()
            {
                id = new FavoriteItem.FavoriteItemId(photoId, folderId),
                folderid = folderId,
                mediaId = photoId,
                order = order,
            };


            // parent is the owning favorite and is not part of the key, so items in different
            // favorites can share a key.
            this.parent = parent;
        }

        ///////////////////////////////////////////////////////////////////////
        public FavoriteItem(Favorite parent, int folderId, int photoId) : this(parent, folderId, photoId, 0)
        {
        }

        ///////////////////////////////////////////////////////////////////////
        void Assign(int mediaId)
        {
            Record.mediaId = mediaId;
        }

        #region IFavoriteItem Members

        public FavoriteItemId Id
        {
            get
            {
                return Record.id;
            }
        }

        public int MediaId
        {
            get { return Record.mediaId; }
        }

        object IObjectIdKeyDataItem.Id
        {
            get { return Record.id; }
        }

        object IFavoriteItem.FolderId
        {
            get { return Record.folderid; }
        }

        public int FolderId
        {
            get { return Record.folderid; }
        }

        object IFavoriteItem.MediaId
        {
            get { return Record.mediaId; }
        }

        public int Order
        {
            get { return Record.order; }
            set { Record.order = value; }
        }

        public IMedia Media
        {
            get { return media; }
            // Media and Folder are plain references set from outside; nothing in this class fills
            // them.
            set { this.media = value; }
        }

        public IMediaFolder Folder
        {
            get { return folder; }
            set { this.folder = value; }
        }
        #endregion

        #region IMobileItemSync Members

        public IAsyncTask Save(SyncItemCompletedHandler callback, object userState)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region DataRecord
        ///////////////////////////////////////////////////////////////////////
        public class ItemRecord : DataRecord
        {
            public FavoriteItemId id;
            public int order;
            public int mediaId;
            public int folderid;
        }
        #endregion

        #region FavoriteItemId
        /// <summary>
        /// Value key of a favorite item; two keys are equal only when both the photo id and the
        /// folder id match.
        /// </summary>
        public struct FavoriteItemId
        {
            private long photoId;
            private long folderId;

            public FavoriteItemId(long photoId, long folderId)
            {
                this.photoId = photoId;
                this.folderId = folderId;
            }

            #region object members
            public override bool Equals(object other)
            {
                // Boxed values of other types, and null, are never equal to a key.
                return other is FavoriteItem.FavoriteItemId && (FavoriteItem.FavoriteItemId)other == this;
            }

            public static bool operator ==(FavoriteItem.FavoriteItemId p1, FavoriteItem.FavoriteItemId p2)
            {
                return p1.photoId == p2.photoId && p1.folderId == p2.folderId;
            }

            public static bool operator !=(FavoriteItem.FavoriteItemId p1, FavoriteItem.FavoriteItemId p2)
            {
                return !(p1 == p2);
            }

            public override int GetHashCode()
            {
                // Example: photoId 3 and folderId 1 give RotateLeft(1, 8) = 256 and a hash of 3 ^
                // 256 = 259; equal keys always give equal hashes, because the hash is built only
                // from the two compared fields.
                return (int)(photoId ^ RotateLeft(folderId, 8));
            }

            public static Int64 RotateLeft(Int64 value, int nBits)
            {
                // nBits is reduced modulo 32 before shifting, so 40 acts as 8; with 8 bits, a
                // value of 1 gives (1 << 8) | (1 >> 24) = 256.
                nBits %= 32;
                return (value << nBits) | (value >> (32 - nBits));
            }
            #endregion
        }
        #endregion
    }
    #endregion
    
    ///////////////////////////////////////////////////////////////////////////
    // PhotoFolderList Class ////////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////
    internal class PhotoFolderList : DataItemList<PhotoFolder, IPhotoFolder>, IPhotoFolderList
    {
        PhotoManager photoManager;
        /// <summary>
        /// Last folder id handed out; Add increments it before use, so the first folder gets 1.
        /// </summary>
        int maxid;

        ///////////////////////////////////////////////////////////////////////
        internal PhotoFolderList(PhotoManager owner)
        {
            this.photoManager = owner;
        }

        #region IMediaFolderList Members
        ///////////////////////////////////////////////////////////////////////
        public PhotoFolder Add(string path, MediaFolderCategory category)
        {
            // Every folder added here is ReadOnly.
            var newItem = new PhotoFolder(photoManager, ++maxid, path, category, MediaAttributes.ReadOnly);
            this.Add(newItem);

            return newItem;
        }

        ///////////////////////////////////////////////////////////////////////
        IPhotoFolder IPhotoFolderList.Add(string path, MediaFolderCategory category)
        {
            return Add(path, category);
        }

        public PhotoFolder CameraFolder
        {
            get
            {
                // Returns the first camera folder in list order, or null when none exists.
                foreach (PhotoFolder folder in this)
                {
                    if (folder.Category == MediaFolderCategory.CameraPhotos)
                    {
                        return folder;
                    }
                }
                return null;
            }
        }

        IPhotoFolder IPhotoFolderList.CameraFolder
        {
            get { return this.CameraFolder; }
        }

        public PhotoFolder LibraryFolder
        {
            get 
            {
                foreach (PhotoFolder folder in this)
                {
                    if (folder.Category == MediaFolderCategory.Album)
                    {
                        return folder;
                    }
                }
                return null;
            }
        }

        public PhotoFolder Find(string path)
        {
            foreach (PhotoFolder folder in this)
            {
                // The comparison ignores case, so a path that differs only in letter case finds
                // the same folder; the first match wins.
                if (String.Compare(folder.Path, path, true) == 0)
                {
                    return folder;
                }
            }
            return null;
        }

        #region IPhotoFolderList Members
        ///////////////////////////////////////////////////////////////////////
        IPhotoFolder IPhotoFolderList.Find(string path)
        {
            return Find(path);
        }
        #endregion
        #endregion
    }
}
