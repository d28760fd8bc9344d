/*
 * Maps device file operations onto the local file system of the backup folder. PutFile and GetFile
 * wrap a stream copy in an AsyncTask that the device's scheduler runs, with the file and the
 * provider or consumer captured in a closure. Open, Delete, listing and info calls run
 * synchronously on System.IO. Listings wrap FileInfo and DirectoryInfo objects, and several
 * operations throw NotSupportedException.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Authentication;
using ZALRELIN.Device.Base;

#endregion

namespace ZALRELIN.Device.FolderBackup
{
	internal class FileManager : IFileManager
	{
		#region   变量

		/// <summary>
		/// The owning device supplies the scheduler that runs the copy tasks.
		/// </summary>
		private BackupDevice device;

		#endregion

		#region   构造器

		public FileManager(BackupDevice device)
		{
			this.device = device;
		}

		#endregion

		#region   属性

		private IAsyncTaskScheduler AsyncChannel
		{
			get { return device.AsyncChannel; }
		}


		#endregion
		#region 公共方法

		#region IFileManager 成员

		public IAsyncTask PutFile(string deviceFile, string pcFile, SyncCompletedHandler completed, object userState)
		{
			// The PC file is wrapped as a provider so both overloads share one copy path.
			return PutFile(deviceFile, FileProvider.FromFile(pcFile), completed, userState);
		}

		public IAsyncTask PutFile(string deviceFile, IFileProvider source, SyncCompletedHandler completed, object userState)
		{
			// The lambda captures the destination path and the source; the task's state argument
			// is ignored.
			var taskExecutor = new AsyncTaskWorkCallback((task, state) => WriteStream(task, deviceFile, source));

			var task = new AsyncTask(taskExecutor, null, completed, userState);

			// The task is handed to the scheduler before it is returned, so callers receive a task
			// that is already queued or running.
			AsyncChannel.Start(task);

			return task;
		}

		private bool WriteStream(AsyncTask task, string deviceFile, IFileProvider source)
		{
			// The source is opened first; File.Create then creates the destination or truncates an
			// existing file, and both streams are disposed when the copy ends or throws.
			using (var sourceStream = source.OpenRead(FileOptions.SequentialScan))
			using (var destStream = File.Create(deviceFile))
			{
				return CopyStream(task, sourceStream, destStream);
			}
		}

		private bool CopyStream(AsyncTask task, Stream sourceStream, Stream destStream)
		{
			// The copy runs inside task.ExecuteTask, and its boolean is what the work callback
			// returns for the task.
			return task.ExecuteTask(StreamHelper.CopyToAsync(sourceStream, destStream));
		}

		public IAsyncTask GetFile(string deviceFile, IFileConsumer storage, SyncCompletedHandler completed, object userState)
		{
			var taskExecutor = new AsyncTaskWorkCallback((task, state) => ReadStream(task, deviceFile, storage));

			var task = new AsyncTask(taskExecutor, null, completed, userState);

			AsyncChannel.Start(task);

			return task;
		}

		private bool ReadStream(AsyncTask task, string deviceFile, IFileConsumer storage)
		{
			// File.OpenRead throws for a missing device file before the consumer's stream is
			// created.
			using (var sourceStream = File.OpenRead(deviceFile))
			using (var destStream = storage.Create(FileOptions.SequentialScan))
			{
				return CopyStream(task, sourceStream, destStream);
			}
		}

		public Stream Open(string deviceFile, FileStreamAccess mode, FileOptions options)
		{
			// ForWrite creates or truncates the file; any other mode opens it read-only.
			if (mode == FileStreamAccess.ForWrite)
				return File.Create(deviceFile);

			return File.OpenRead(deviceFile);
		}

		public bool Delete(string path)
		{
			// Failures are traced and returned as false instead of thrown; File.Delete does not
			// throw for a missing file in an existing directory, so that case returns true.
			try
			{
				File.Delete(path);

				return true;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(string.Format("Delete:{0} exception:{1}", path, ex));

				return false;
			}
		}

		public bool Rename(string ExistingFileName, string newFileName)
		{
			throw new NotSupportedException();
		}

		public IAsyncTask MoveFile(string srcFileName, string destFileName, bool copy, SyncCompletedHandler completed, object userState)
		{
			throw new NotSupportedException();
		}

		public long FileSize(string path)
		{
			if (String.IsNullOrEmpty(path))
				throw new ArgumentNullException("path");

			var fi = new FileInfo(path);

			return fi.Length;
		}

		public bool CreateDirectory(string path)
		{
			if (String.IsNullOrEmpty(path))
				throw new ArgumentNullException("path");

			// Directory.CreateDirectory succeeds when the directory already exists, so an existing
			// directory also returns true.
			return Directory.CreateDirectory(path).Exists;
		}

		public bool DeleteDirectory(string path, bool recursive)
		{
			throw new NotSupportedException();
		}

		public bool Exists(string path)
		{
			// File.Exists is false for directories, so only files are reported.
			return File.Exists(path);
		}

		public IDeviceFileInfo GetFileInfo(string path)
		{
			if (String.IsNullOrEmpty(path))
				throw new ArgumentNullException("Path");

			var fi = new FileInfo(path);

			return new DeviceFileInfo(fi);
		}

		public string GetFileHash(string path, HashAlgorithmType algorithmType)
		{
			throw new NotSupportedException();
		}

		public IDeviceFileInfo[] GetFiles(string path)
		{
			var results = new List<DeviceFileInfo>();

			// Only the files directly in the folder are listed, not those in its subdirectories.
			foreach (var file in Directory.GetFiles(path))
			{
				var fi = new FileInfo(file);

				results.Add(new DeviceFileInfo(fi));
			}

			return results.ToArray();
		}

		public IDeviceFileInfo[] GetDirectories(string path)
		{
			var results = new List<DeviceDirInfo>();

			foreach (var dir in Directory.GetDirectories(path))
			{
				var di = new DirectoryInfo(dir);

				results.Add(new DeviceDirInfo(di));
			}

			return results.ToArray();
		}

		public IDeviceFileInfo[] GetFileAndDirectories(string path)
		{
			var results = new List<IDeviceFileInfo>();

			// Files are added before directories, so callers see every file first, each group in
			// the order the file system returns it.
			foreach (var file in Directory.GetFiles(path))
			{
				var fi = new FileInfo(file);

				results.Add(new DeviceFileInfo(fi));
			}

			foreach (var dir in Directory.GetDirectories(path))
			{
				var di = new DirectoryInfo(dir);

				results.Add(new DeviceDirInfo(di));
			}

			return results.ToArray();
		}

		public bool IsDirectory(string path)
		{
			throw new NotSupportedException();
		}

		public IAsyncTask GetThumbnail(IFileConsumer storage, string path, Size resolution, SyncCompletedHandler completed, object userState)
		{
			throw new NotSupportedException();
		}

		public IAsyncTask Search(string path, string key, SyncCompletedHandler callback, SyncPageReadHandler pageCompleted, object userState)
		{
			throw new NotSupportedException();
		}

		#endregion

		#endregion

		#region  属性

		public IDevicePath Path
		{
			// Every manager returns the same static DevicePath, which joins paths with
			// Util.PathCombile and reports '/' as the separator.
			get { return devicePath; }
		}

		#endregion
		#region 内部成员
		private class DevicePath : IDevicePath
		{
			public string Combine(string path1, string path2)
			{
				return Util.PathCombile(path1, path2);
			}

			public char DirectorySeparatorChar
			{
				get { return '/'; }
			}
		}

		internal class DeviceFileInfo : IDeviceFileInfo
		{
			private FileInfo archInfo;
			public DeviceFileInfo(FileInfo archInfo)
			{
				this.archInfo = archInfo;
			}

			public string Path
			{
				get { return archInfo.FullName; }
			}

			public FileAttribute FileAttributes
			{
				get { return FileAttribute.Normal; }
			}

			public bool IsFolder
			{
				// FileType is always File, so IsFolder is always false here.
				get { return FileType == FileSystemType.Folder; }
			}

			public DateTime CreationTime
			{
				get { return archInfo.CreationTime; }
			}

			public DateTime LastWriteTime
			{
				get { return archInfo.LastWriteTime; }
			}

			public string ShortCutPath
			{
				get { return String.Empty; }
			}

			public bool HasChildFolder
			{
				get { return false; }
			}

			public string Name
			{
				get { return archInfo.Name; }
			}

			public long Length
			{
				get { return archInfo.Length; }
			}

			public FileSystemType FileType
			{
				get { return FileSystemType.File; }
			}
		}

		internal class DeviceDirInfo : IDeviceFileInfo
		{
			private DirectoryInfo archInfo;
			public DeviceDirInfo(DirectoryInfo archInfo)
			{
				this.archInfo = archInfo;
			}

			public string Path
			{
				get { return archInfo.FullName; }
			}

			public FileAttribute FileAttributes
			{
				get { return FileAttribute.Normal; }
			}

			/// <summary>
			/// Reports true, matching FileType Folder.
			/// </summary>
			public bool IsFolder
			{
				get { return FileType == FileSystemType.Folder; }
			}

			public DateTime CreationTime
			{
				get { return archInfo.CreationTime; }
			}

			public DateTime LastWriteTime
			{
				get { return archInfo.LastWriteTime; }
			}

			public string ShortCutPath
			{
				get { return String.Empty; }
			}

			public bool HasChildFolder
			{
				get { return false; }
			}

			public string Name
			{
				get { return archInfo.Name; }
			}

			public long Length
			{
				// Directories report zero length rather than the size of their contents.
				get { return 0; }
			}

			public FileSystemType FileType
			{
				get { return FileSystemType.Folder; }
			}
		}
		/// <summary>
		/// Created once per type and shared by every FileManager through Path.
		/// </summary>
		private static DevicePath devicePath = new DevicePath();
		#endregion
	}
}
