/*
 * Loads the photo folders and their photos from an XML index in the backup directory and exposes
 * them, along with favorites, sizes, capability flags and supported extensions. A load clears both
 * lists, then rebuilds folders and photos in document order with ids counted from zero. It stores
 * the counters in its own maxId, which serves photos, and in the folder list's maxId. PhotoList
 * and PhotoFolderList draw new ids from those counters afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.FolderBackup
{
   internal class PhotoManager : ReadWriteSync, IPhotoManager
    {
       BackupDevice device;
       PhotoFolderList folders;
       FavoriteFolderList favorites;

       public PhotoManager(BackupDevice device)
       {
           this.device = device;
           this.folders = new PhotoFolderList(this);
           this.favorites = new FavoriteFolderList(this);
       }

       public const string PhotoListName = "AndroidPhoto.dat";

       /// <summary>
       /// A missing index file is not an error: the lists stay empty and the load still reports
       /// true.
       /// </summary>
       protected override bool OnLoad(AsyncTask task, object userState)
       {
           folders.ListClear();
           favorites.ListClear();
           string fileName = Path.Combine(device.Path, PhotoListName);
           if (File.Exists(fileName))
           {
               XmlDocument doc = new XmlDocument();
               // With no resolver, external DTDs and entities referenced by the file are not
               // fetched while it loads.
               doc.XmlResolver = null;
               doc.Load(fileName);
               if (doc.DocumentElement != null)
               {
                   // Folder and photo ids are post-incremented, so they run 0, 1, 2… over the
                   // whole document, and photo ids do not restart for each folder.
                   long folderId = 0;
                   long photoId = 0;
                   foreach (XmlElement element in doc.DocumentElement.ChildNodes)
                   {
                       string folderPath = element.GetAttribute("subPath");
                       string typeAttr = element.GetAttribute("categoryAttr");
                       MediaFolderCategory mFolderType = MediaFolderCategory.Camera;
                       // A missing or unrecognized categoryAttr makes Enum.Parse throw
                       // ArgumentException, which is caught, so the folder keeps the Camera
                       // default.
                       try
                       {
                           mFolderType = (MediaFolderCategory)Enum.Parse(typeof(MediaFolderCategory), typeAttr);
                       }
                       catch (ArgumentException)
                       {
                       }
                       PhotoFolder folder = new PhotoFolder(this, folderId++, folderPath, mFolderType);
                       folders.ListAdd(folder);
                       folder.AcceptChanges();
                       foreach (XmlElement photo in element.ChildNodes)
                       {
                           // Only the file name from subPath is kept, so every photo resolves into
                           // the single Photo directory under the backup path, whatever its
                           // folder. An entry of a/b/x.jpg becomes <device path>/Photo/x.jpg.
                           string fileName1 = Path.GetFileName(photo.GetAttribute("subPath"));
                           string realPath = Path.Combine(Path.Combine(device.Path, "Photo"), fileName1);
                           // Loaded photos get the load time as their added time and
                           // DateTime.MinValue as their modified time; the XML supplies neither.
                           Photo p = new Photo(folder, photoId++, realPath, MediaType.Photo, DateTime.Now, DateTime.MinValue);
                           folder.Items.ListAdd(p);
                           p.AcceptChanges();
                       }
                       // Accepted again after its photos are added, because an added photo can
                       // mark an Original folder modified through PhotoList.OnItemChanged.
                       folder.AcceptChanges();
                   }
                   // Both counters end at the count loaded: with folders of 3 and 2 photos, photo
                   // ids are 0–4 and maxId is 5, so the next PhotoList.Add issues 6.
                   maxId = photoId;
                   folders.maxId = folderId;
               }
           }
           return true;
       }

       public BackupDevice Device { get { return device; } }
       public IPhotoFolderList Folders { get { return this.folders; } }
       /// <summary>
       /// Computed on each read by summing every folder's item count; nothing is cached.
       /// </summary>
       public int PhotoCount
        {
            get 
            { 
                int count = 0;
                foreach (PhotoFolder item in folders)
                {
                    count += item.Items.Count;
                }
                return count;
            }
        }
        public IFavoriteFolders FavoriteFolders { get { return favorites; } }

       /// <summary>
       /// The list includes "*" as an entry alongside the named image extensions.
       /// </summary>
       private static readonly string[] supportFileExtensions = new string[] { "*", "jpg", "jpeg", "gif", "png" };

       public string[] SupportFileExtensions
       {
           get { return supportFileExtensions; }
       }

       public IEncodeParams EncodeParams { get { return null; } }
       /// <summary>
       /// Reports create, delete and modify as one combined flag value.
       /// </summary>
       public MediaCapacitability Capacitabilities { get { return MediaCapacitability.Create | MediaCapacitability.Delete | MediaCapacitability.Modify; } }

       internal long maxId = 0;




       protected override bool OnSave(AsyncTask task, object userState)
       {
           throw new NotSupportedException();
       }

       public override MobileSyncSupports SyncSupports { get { return MobileSyncSupports.List; } }
    }
}
