/*
 * Record-backed media and folder items for a folder-based backup device. Each class wraps a typed
 * record from DataItem<T> and exposes its fields as properties. File items fill the record from a
 * path when built, copy metadata from another media object in Assign, and pass file transfers to
 * the FileManager each subclass supplies. Times are held in the record as UTC and converted to
 * local time in the properties.
 */
namespace ZALRELIN.Device.FolderBackup
{
	using System;
	using System.IO;
	using System.Drawing;

	using ZALRELIN.Device.Base;
	using ZALRELIN.Device.Base.Utility;

	internal abstract class DeviceObject<T> : DataItem<T>
			where T : class, ICloneable, new()
	{
		public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
		{
			// No record is written here; the returned task carries a false result together with
			// the completed callback and userState.
			return new DummyAsyncTask(false, completed, userState);
		}
	}

	internal abstract class FileMedia<T> : DeviceObject<T>, IMobileAssignable
		where T : FileMediaRecord, new()
	{
		public FileMedia()
		{
			Record.Attributes = MediaAttributes.Normal | MediaAttributes.Readable | MediaAttributes.Writeable;
			Record.StoreMedium = StoreMedium.ExternalStorage;
		}

		public FileMedia(string fullName)
			: this()

		{
			// Example: for Music/song.mp3 the title is song, the file name song.mp3 and the
			// extension mp3 without its dot.
			Record.Title = System.IO.Path.GetFileNameWithoutExtension(fullName);
			Record.FileName = System.IO.Path.GetFileName(fullName);
			Record.Extension = System.IO.Path.GetExtension(fullName).TrimStart(new[] { '.' });
			Record.Path = fullName;
			// AddedTime is stamped with the construction time converted to UTC, and ModifiedTime
			// starts equal to it.
			Record.AddedTime = DateTimeUtility.LocalToUtc(DateTime.Now);
			Record.ModifiedTime = Record.AddedTime;

			// FileInfo.Length throws FileNotFoundException for a missing file, so this constructor
			// needs the file to exist.
			FileInfo fi = new FileInfo(fullName);
			Record.Size = fi.Length;
		}

		public abstract FileManager FileManager { get; }

		public virtual void Assign(object source)
		{
			// Only IFileMedia sources are copied; any other object, including null, leaves the
			// record unchanged.
			IFileMedia fileMedia = source as IFileMedia;

			if (fileMedia != null)
			{
				Record.Size = fileMedia.Size;
				Record.MediaType = fileMedia.MediaType;
				Record.Extension = fileMedia.Extension;

				// DateTime.MinValue marks an unset source time, so the existing record time is
				// kept; set times arrive as local time and are stored as UTC.
				if (fileMedia.AddedTime != DateTime.MinValue)
				{
					Record.AddedTime = DateTimeUtility.LocalToUtc(fileMedia.AddedTime);
				}

				if (fileMedia.ModifiedTime != DateTime.MinValue)
				{
					Record.ModifiedTime = DateTimeUtility.LocalToUtc(fileMedia.ModifiedTime);
				}
			}
		}

		public Stream Open(FileStreamAccess mode, FileOptions options)
		{
			return FileManager.Open(Path, mode, options);
		}

		public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
		{
			return FileManager.GetFile(Path, storage, completed, userState);
		}

		public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
		{
			// Size is taken from the provider before the transfer is handed to the FileManager, so
			// it already shows the new length while the copy runs.
			Record.Size = source.Length;

			return FileManager.PutFile(Path, source, completed, userState);
		}

		public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
		{
			// The thumbnail comes from the bytes held in the record, not from disk; the consumer's
			// stream is created even when there is nothing to write.
			var buffer = Record.Thumbnail;
			using (Stream ss = storage.Create(FileOptions.SequentialScan))
			{
				bool result = (buffer != null) && (buffer.Length > 0);
				if (result)
				{
					ss.Write(buffer, 0, buffer.Length);
				}

				return new DummyAsyncTask(result, completed, userState);
			}
		}

		public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
		{
			// 缩略图必须是字节数组
			var len = (int)source.Length;
			// Length is cast to int, so the thumbnail must fit in one byte array; a zero length
			// gives a false result without opening the source.
			bool result = len > 0;
			if (result)
			{
				using (Stream stream = source.OpenRead(FileOptions.SequentialScan))
				{
					Record.Thumbnail = new byte[len];
					// A single Read call must return every byte; a short read reports false but
					// leaves the partly filled array in the record.
					result = (stream.Read(Record.Thumbnail, 0, len) == len);
				}
			}

			return new DummyAsyncTask(result, completed, userState);
		}

		//---------------------IFsEntryInfo implement---------------------
		public MediaType MediaType
		{
			get { return Record.MediaType; }
			set { Record.MediaType = value; }
		}

		//---------------------IBaseMedia implement---------------------
		public string Title
		{
			get { return Record.Title; }
			set { Record.Title = value; }
		}

		public string FileName
		{
			get { return Record.FileName; }
		}

		public string Path
		{
			get { return Record.Path; }
		}

		public string Extension
		{
			get { return Record.Extension; }
		}

		/// <summary>
		/// 多媒体文件的MimeType
		/// </summary>
		public string MimeType
		{
			get { return Record.MimeType; }
		}

		public StoreMedium StoreMedium
		{
			get { return Record.StoreMedium; }
		}

		public MediaAttributes Attributes
		{
			get { return Record.Attributes; }
		}

		public DateTime AddedTime
		{
			// The record holds UTC; these accessors convert to and from local time through
			// DateTimeUtility.
			get { return DateTimeUtility.UtcToLocal(Record.AddedTime); }
			set { Record.AddedTime = DateTimeUtility.LocalToUtc(value); }
		}

		public DateTime ModifiedTime
		{
			get { return DateTimeUtility.UtcToLocal(Record.ModifiedTime); }
			set { Record.ModifiedTime = DateTimeUtility.LocalToUtc(value); }
		}

		public long Size
		{
			get { return Record.Size; }
		}
	}

	internal abstract class Media<T> : FileMedia<T>
			where T : MediaRecord, new()
	{
		public Media() : base() { }

		public Media(string fullName)
			: base(fullName)
		{ }

		public override void Assign(object source)
		{
			base.Assign(source);

			IMedia media = source as IMedia;

			if (media != null)
			{
				Record.Category = media.Category;
			}
		}

		//---------------------IMedia implement---------------------

		public MediaCategoryType Category
		{
			get { return Record.Category; }
		}

	}

	internal abstract class PlayableMedia<T> : Media<T>
			where T : PlayableMediaRecord, new()
	{
		public PlayableMedia() : base() { }

		public PlayableMedia(string fullName, MediaCategoryType category)
			: base(fullName)
		{
			// Unlike Media, this constructor also takes the category and writes it into the
			// record.
			Record.Category = category;
		}

		public override void Assign(object source)
		{
			base.Assign(source);

			IPlayableMedia medias = source as IPlayableMedia;
			if (medias != null)
			{
				// Duration and tag fields are copied as they are, without the MinValue checks used
				// for times, so empty source values overwrite existing ones.
				Record.Duration = medias.Duration;

				Record.Artist = medias.Artist;
				Record.Album = medias.Album;
				Record.Genre = medias.Genre;
				Record.Year = medias.Year;
			}
		}

		public object Id
		{
			get { return Record.Id; }
			// The setter unboxes with a cast to long, so the value must be a boxed long; a boxed
			// int throws InvalidCastException.
			set { Record.Id = (long)value; }
		}

		public double Duration
		{
			get { return Record.Duration; }
			set { Record.Duration = value; }
		}

		public string Artist
		{
			get { return Record.Artist; }
			set { Record.Artist = value; }
		}

		public string Album
		{
			get { return Record.Album; }
			set { Record.Album = value; }
		}

		public string Genre
		{
			get { return Record.Genre; }
			set { Record.Genre = value; }
		}

		public int Year
		{
			get { return Record.Year; }
			set { Record.Year = value; }
		}
	}

	internal abstract class BaseFolder<T> : DataItem<T>
			where T : BaseFolderRecord, new()
	{
		public BaseFolder()
			: base()
		{
			Record.Attributes = MediaAttributes.Normal | MediaAttributes.Readable | MediaAttributes.Writeable;
			Record.Category = MediaFolderCategory.Automatic;
		}

		public BaseFolder(string name, MediaFolderCategory category)
			: this()
		{
			Record.Title = name;
			Record.Category = category;
		}

		public IAsyncTask Save(SyncItemCompletedHandler callback, object userState)
		{
			// Folders cannot be saved; every call throws NotSupportedException.
			throw new NotSupportedException("Old BackupDevice is read Only");
		}

		protected abstract FileManager FileManager { get; }

		public string Title
		{
			get { return Record.Title; }
			set { Record.Title = value; }
		}

		public MediaFolderCategory Category
		{
			get { return Record.Category; }
		}

		public MediaFolderKind Kind
		{
			get { return MediaFolderKind.BaseFolder; }
		}

		public MediaAttributes Attributes
		{
			get { return Record.Attributes; }
		}
	}

	internal abstract class MediaFolder<T> : DataItem<T>
			where T : MediaFolderRecord, new()
	{
		public MediaFolder()
			: base()
		{
			Record.Attributes = MediaAttributes.Normal | MediaAttributes.Readable | MediaAttributes.Writeable;
		}

		public MediaFolder(string fullName, MediaFolderCategory category)
			: this()
		{
			Record.Title = System.IO.Path.GetFileNameWithoutExtension(fullName);
			// Leading slashes are stripped from the stored path, and the title is the last segment
			// without its extension; for /Music/Rock the path is Music/Rock and the title Rock.
			Record.Path = fullName.TrimStart(new char[] { '/' });
			Record.Category = category;
		}

		public IAsyncTask Save(SyncItemCompletedHandler callback, object userState)
		{
			throw new NotSupportedException("Old BackupDevice is read Only");
		}

		protected abstract FileManager FileManager { get; }

		public string Path
		{
			get { return Record.Path; }
		}

		public string Title
		{
			get { return Record.Title; }
			set { Record.Title = value; }
		}

		public MediaFolderCategory Category
		{
			get { return Record.Category; }
		}

		public MediaFolderKind Kind
		{
			get { return MediaFolderKind.BaseFolder; }
		}

		public MediaAttributes Attributes
		{
			get { return Record.Attributes; }
		}
	}
}
