/*
 * Manages the photos of a BlackBerry 10 device as a folder list whose library folder is filled on
 * load. OnLoad clears the folders and fills the library from the paths collected by the device's
 * MVPHelper. Only supported image extensions are kept, and the photos are numbered from 1. Lookups
 * and counts walk every folder, and BeginRead and EndRead guard readers with a monitor on
 * syncRoot. The save, clear and dispose members do nothing, returning null where a task is
 * expected.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Device.Base;
using System.Collections.Generic;
using System.Threading;

namespace ZALRELIN.Device.BlackBerry
{
	/// <summary>
	/// Photo Manager Class ,managing photos in mobile device.
	/// </summary>
	internal class PhotoManager : ReadSync, IPhotoManager, IFavoriteManager
	{
		/// <summary>
		/// photo record info
		/// </summary>
		public class PhotoInfo
		{
			int id;
			string title;
			string path;
			DateTime createTime;
			MediaType type;
			long size;

			public PhotoInfo(int id, string title, string path, DateTime createTime, MediaType type, long size)
			{
				this.id = id;
				this.title = title;
				this.path = path;
				this.createTime = createTime;
				this.type = type;
				this.size = size;
			}

			public int Id
			{
				get { return id; }
			}

			public string Title
			{
				get { return title; }
			}

			public string Path
			{
				get { return path; }
			}

			public DateTime CreateTime
			{
				get { return createTime; }
			}

			public MediaType Type
			{
				get { return type; }
			}

			public long Size
			{
				get { return size; }
			}
		}

		#region members

		BlackBerry10Device device;
		PhotoFolderList folderList;
		FavoriteFolders favorites;
		/// <summary>
		/// Counters behind CreateNewFolderId and CreateNewPhotoId; the first call of each returns
		/// 1.
		/// </summary>
		int maxfolderId;
		int maxphotoId;
		string libraryUUID;
		/// <summary>
		/// Lowercase extensions, without the dot, that GetPhotos accepts. The static list below
		/// also names video types and is only reported through SupportFileExtensions.
		/// </summary>
		private List<string> supportExt = new List<string> { "jpg", "jpeg", "gif", "png", "bmp", "tif", "tiff" };
		object syncRoot = new object();

		#endregion

		static string[] supportFileExtensions = { "jpg", "jpeg", "gif", "png", "bmp", "tif", "tiff", "mov", "mp4", "m4v", "3gp" };

		internal PhotoManager(BlackBerry10Device device)
		{
			this.device = device;
			folderList = new PhotoFolderList(this);
			favorites = new FavoriteFolders(this);
		}

		~PhotoManager()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected void Dispose(bool disposing)
		{
		}

		#region IDataItem members

		public IAsyncTask Save(SyncCompletedHandler callback, object userState)
		{
			return null;
		}
		#endregion

		#region IResManager Clear All members

		public IAsyncTask ClearAll(SyncCompletedHandler completed, object userState)
		{
			return null;
		}

		public void MarkNeedClearAll(bool needClearAll)
		{
		}
		#endregion


		#region create id
		public int CreateNewFolderId()
		{
			return ++maxfolderId;
		}

		public int CreateNewPhotoId()
		{
			return ++maxphotoId;
		}
		#endregion

		public string LibraryUUID
		{
			get { return libraryUUID; }
			set { libraryUUID = value; }
		}
		internal Photo Find(int id)
		{
			// Linear search through every folder's items; returns null when no photo matches.
			foreach (IPhotoFolder folder in folderList)
			{
				foreach (Photo photo in folder.Items)
				{
					if (photo.IntId == id)
						return photo;
				}
			}
			return null;
		}

		internal Photo Find(Guid UID)
		{
			foreach (IPhotoFolder folder in folderList)
			{
				foreach (Photo photo in folder.Items)
				{
					if (photo.UID == UID)
						return photo;
				}
			}
			return null;
		}

		#region ICriticalSection Members

		public void BeginRead()
		{
			// Each BeginRead must be matched by EndRead on the same thread, because Monitor.Exit
			// requires the owning thread.
			Monitor.Enter(syncRoot);
		}

		public void EndRead()
		{
			Monitor.Exit(syncRoot);
		}
		#endregion

		#region accessors
		internal BlackBerry10Device Device
		{
			get { return device; }
		}

		public object SyncRoot
		{
			get { return syncRoot; }
		}

		public PhotoFolderList Folders
		{
			get { return folderList; }
		}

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
				int count = 0;
				// Adds up the item counts of all folders.
				foreach (PhotoFolder folder in folderList)
					count += folder.Items.Count;
				return count;
			}
		}

		public int LibraryPhotoCount
		{
			get
			{
				int count = 0;
				PhotoFolder f = folderList.LibraryFolder;
				// Stays 0 when the list has no library folder.
				if (f != null)
					count = f.Items.Count;
				return count;
			}
		}
		#endregion


		#region IMobileListSync Members

		public MobileSyncMethods SupportSyncMethods
		{
			get { return (MobileSyncMethods.Synchronous | MobileSyncMethods.Asynchronous | MobileSyncMethods.BatAsynchronous); }
		}
		#endregion


		#region IMobileResManager Members
		/// <summary>
		/// SupportFileExtensions(read
		/// </summary>
		public string[] SupportFileExtensions
		{
			get { return supportFileExtensions; }
		}
		/// <summary>
		/// EncodeParams (read only)
		/// </summary>
		public IEncodeParams EncodeParams
		{
			get { return null; }
		}
		#endregion

		#region IMediaCapacitability Members

		public MediaCapacitability Capacitabilities
		{
			get { return MediaCapacitability.Sync | MediaCapacitability.Folder | MediaCapacitability.Capture | MediaCapacitability.Photo | MediaCapacitability.Video; }
		}

		#endregion

		protected override bool OnLoad(AsyncTask task, object userState)
		{
			// When the device disallows loading, nothing is cleared and the method returns false.
			if (device.AllowLoadData)
			{
				try
				{
					// The folders are cleared before refilling so that a reload does not duplicate
					// photos.
					folderList.ListClear();
					GetPhotos();
					return true;
				}
				catch (Exception exc)
				{
					// A failure is logged twice: first with the exception, then as an error with
					// the device name. OnLoad then returns false, leaving the folders cleared or
					// partly filled.
					Loger.WriteLine(" PhotoManage Load", exc);
				}

				Loger.WriteLine(device.DeviceInfo.DisplayName + " PhotoManage Load Error", ZALRELIN.Common.LogLevel.Error);
			}
			return false;
		}

		private void GetPhotos()
		{
			// Passing false leaves wallpapers out of the collected paths.
			var fileList = device.MVPHelper.GetPhotos(false).ToArray();
			if (fileList.Length > 0)
			{
				PhotoFolder library = folderList.LibraryFolder;
				int id = 0;
				foreach (string filePath in fileList)
				{
					// Example: "a.JPG" passes as "jpg", while a path with no extension gives ""
					// and is skipped.
					if (!supportExt.Contains(System.IO.Path.GetExtension(filePath).Trim('.').ToLower()))
					{
						continue;
					}
					// Ids count only accepted files, so they run 1, 2, 3 in the order the helper
					// returned the paths.
					id++;
					FileInfo file = new FileInfo(filePath);
					Photo photo = new Photo(new PhotoInfo(id, Path.GetFileNameWithoutExtension(file.Name), filePath, file.CreationTime, MediaType.Photo, file.Length), library);
					library.Items.Add(photo);
				}
				// Changes are accepted, first on the items and then on the folder, once filling is
				// done.
				library.Items.AcceptChanges();
				library.AcceptChanges();
			}
		}

		#region IMobileListSync tree methods
		/// <summary>
		/// Save (asynchronous no folder)
		/// </summary>
		public IAsyncTask Save(SyncCompletedHandler allCompleted, SyncItemCompletedHandler itemCompleted, object userState)
		{
			return null;
		}
		#endregion
	}
}
