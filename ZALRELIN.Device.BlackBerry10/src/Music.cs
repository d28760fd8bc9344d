/*
 * Wraps one audio file on the device as an IAudio item, with its metadata held in a MusicRecord
 * built from the file path and its file-system attributes. Get copies the file out asynchronously
 * and Open opens it read-only, while upload and thumbnail calls throw NotSupportedException. The
 * item reaches its MusicManager through the MusicList set as its Parent.
 */
using System;
using System.IO;
using System.Drawing;

using ZALRELIN.Common;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
	internal class Music : DataItem<Music.MusicRecord>
		, IAudio, IMobileItemSync
	{
		private MediaAttributes attrs;
		private MusicList parent;
		public Music(string path, int id)
		{
			Record = new MusicRecord(path, id);
		}

		#region IMobileItemSync Members

		public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
		{
			throw new NotSupportedException();
		}

		public IAsyncTask GetThumbnail(IFileConsumer storage, System.Drawing.Size resolution, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
		{
			throw new NotSupportedException();
		}

		public IAsyncTask SetThumbnail(IFileProvider source, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
		{
			throw new NotSupportedException();
		}

		public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
		{
			// The copy task is started here, so the caller receives it already running.
			AsyncTask task = IFileProviderHelper.CopyToAsync(new FileProvider(Path), storage, completed, userState);
			task.Start();
			return task;
		}

		public Stream Open(FileStreamAccess access, FileOptions options)
		{
			// The access and options arguments are ignored; the existing file is always opened for
			// reading only.
			return File.Open(Path, FileMode.Open, FileAccess.Read);
		}

		#endregion


		#region IMusic memebers

		public double Duration
		{
			// The path constructor fills neither Duration nor MimeType, so they stay 0 and empty
			// unless the record is set elsewhere.
			get { return Record.duration; }
		}

		public string MimeType
		{
			get { return Record.mimeType; }
		}

		public string Artist
		{
			get { return Record.artist; }
			set { Record.artist = value; }
		}

		public string Album
		{
			get { return Record.album; }
			set { Record.album = value; }
		}

		public string Genre
		{
			get { return Record.genre; }
			set { Record.genre = value; }
		}

		public int Year
		{
			get { return Record.year; }
			set { Record.year = value; }
		}

		#endregion

		#region ITitleObject members

		public string Title
		{
			get { return Record.title; }
			set { Record.title = value; }
		}
		#endregion

		#region IBaseMedia memebers
		public string FileName
		{
			get { return Record.filename; }
		}

		public string Path
		{
			get { return Record.path; }
		}

		public string Extension
		{
			get { return Record.extension; }
		}

		public long Size
		{
			get { return Record.fileSize; }
		}

		public DateTime AddedTime
		{
			get { return Record.addedTime; }
		}

		public DateTime ModifiedTime
		{
			get { return Record.modifiedTime; }
		}

		public StoreMedium StoreMedium
		{
			get { return Record.storeMedium; }
		}

		public MediaType MediaType
		{
			get { return Record.type; }
		}

		public MediaAttributes Attributes
		{
			get { return attrs; }
		}

		public MediaCategoryType Category
		{
			get { return Record.category; }
		}
		#endregion

		#region IUniqueKeyDataItem members

		public long Id
		{
			get { return Record.id; }
		}

		object IObjectIdKeyDataItem.Id
		{
			get { return Record.id; }
		}

		#endregion

		#region for internal
		public MusicManager MusicManager
		{
			// Parent must be set through its internal setter first; otherwise this throws
			// NullReferenceException.
			get { return Parent.MusicManager; }
		}

		public MusicList Parent
		{
			get { return parent; }
			internal set { parent = value; }
		}
		#endregion

		public class MusicRecord : DataRecord
		{
			public MusicRecord()
			{ }

			/// <summary>
			/// Reads the file at once through FileInfo, so the file must exist. Example:
			/// "/m/Song.MP3" yields title "Song", filename "Song.MP3" and extension "MP3", with the
			/// case kept.
			/// </summary>
			public MusicRecord(string path, long id)
			{
				this.id = id;
				this.title = System.IO.Path.GetFileNameWithoutExtension(path);
				this.path = path;
				this.filename = System.IO.Path.GetFileName(path);
				this.extension = System.IO.Path.GetExtension(path).TrimStart('.');
				FileInfo file = new FileInfo(path);
				this.fileSize = file.Length;
				this.addedTime = file.CreationTime;
				this.modifiedTime = file.LastWriteTime;
			}

			public long id;
			public string title;
			public string filename;
			public string extension;
			public string path;
			public double duration;
			public long fileSize;
			public DateTime addedTime;
			public DateTime modifiedTime;
			public string album;
			public string artist;
			public string genre;
			public int year;

			/// <summary>
			/// These defaults mark every record as audio on the default store medium.
			/// </summary>
			public string mimeType = string.Empty;
			public StoreMedium storeMedium = StoreMedium.Default;
			public MediaType type = MediaType.Audio;
			public MediaCategoryType category = MediaCategoryType.Audio;
		}



	}
}
