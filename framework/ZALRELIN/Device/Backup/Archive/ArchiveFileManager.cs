using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Authentication;
using System.Security.Cryptography;
using ZALRELIN.Common;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The file system of an archive: device paths under its Files folder.</summary>
    internal class ArchiveFileManager : IFileManager
    {
        private readonly ArchiveDevice device;

        public ArchiveFileManager(ArchiveDevice device)
        {
            this.device = device;
            this.Path = new ArchivePath();
        }

        public IDevicePath Path { get; private set; }

        public IAsyncTask PutFile(string deviceFile, string pcFile, SyncCompletedHandler completed, object userState)
        {
            return this.PutFile(deviceFile, new FileProvider(pcFile), completed, userState);
        }

        public IAsyncTask PutFile(string deviceFile, IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return ArchiveTask.Run(() => this.Changed(ArchiveFiles.Put(source, this.Local(deviceFile))), completed, userState);
        }

        public IAsyncTask GetFile(string deviceFile, IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            return ArchiveTask.Run(() => ArchiveFiles.Get(this.Local(deviceFile), storage), completed, userState);
        }

        public Stream Open(string deviceFile, FileStreamAccess mode, FileOptions options)
        {
            if ((mode & FileStreamAccess.ForWrite) != 0)
            {
                this.device.IsChanged = true;
            }
            return ArchiveFiles.Open(this.Local(deviceFile), mode, options);
        }

        public bool Delete(string path)
        {
            string local = this.Local(path);
            if (Directory.Exists(local))
            {
                return this.DeleteDirectory(path, true);
            }
            if (!File.Exists(local))
            {
                return false;
            }
            File.Delete(local);
            return this.Changed(true);
        }

        public bool Rename(string existingFileName, string newFileName)
        {
            string from = this.Local(existingFileName);
            // A bare name renames the entry in its own folder, as the explorer asks.
            string to = newFileName.IndexOfAny(new char[] { '/', '\\' }) < 0 ? System.IO.Path.Combine(System.IO.Path.GetDirectoryName(from), newFileName) : this.Local(newFileName);
            if (Directory.Exists(to) || File.Exists(to))
            {
                return false;
            }
            if (Directory.Exists(from))
            {
                Directory.Move(from, to);
            }
            else if (File.Exists(from))
            {
                File.Move(from, to);
            }
            else
            {
                return false;
            }
            return this.Changed(true);
        }

        public IAsyncTask MoveFile(string srcFileName, string destFileName, bool copy, SyncCompletedHandler completed, object userState)
        {
            return ArchiveTask.Run(delegate
            {
                string from = this.Local(srcFileName);
                string to = this.Local(destFileName);
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(to));
                if (Directory.Exists(from))
                {
                    CopyDirectory(from, to);
                    if (!copy)
                    {
                        Directory.Delete(from, true);
                    }
                }
                else if (copy)
                {
                    File.Copy(from, to, true);
                }
                else
                {
                    File.Move(from, to);
                }
                return this.Changed(true);
            }, completed, userState);
        }

        public long FileSize(string path)
        {
            string local = this.Local(path);
            return File.Exists(local) ? new FileInfo(local).Length : 0;
        }

        public bool CreateDirectory(string path)
        {
            Directory.CreateDirectory(this.Local(path));
            return this.Changed(true);
        }

        public bool DeleteDirectory(string path, bool recursive)
        {
            string local = this.Local(path);
            if (!Directory.Exists(local))
            {
                return false;
            }
            Directory.Delete(local, recursive);
            return this.Changed(true);
        }

        public bool Exists(string path)
        {
            string local = this.Local(path);
            return File.Exists(local) || Directory.Exists(local);
        }

        public bool IsDirectory(string path)
        {
            return Directory.Exists(this.Local(path));
        }

        public IDeviceFileInfo GetFileInfo(string path)
        {
            string local = this.Local(path);
            if (Directory.Exists(local))
            {
                return new ArchiveFileInfo(new DirectoryInfo(local), path);
            }
            return File.Exists(local) ? new ArchiveFileInfo(new FileInfo(local), path) : null;
        }

        public string GetFileHash(string path, HashAlgorithmType algorithmType)
        {
            using (HashAlgorithm algorithm = algorithmType == HashAlgorithmType.Sha1 ? (HashAlgorithm)SHA1.Create() : MD5.Create())
            using (Stream stream = File.OpenRead(this.Local(path)))
            {
                return ByteArrayHelper.ToHexString(algorithm.ComputeHash(stream), false);
            }
        }

        public IDeviceFileInfo[] GetFiles(string path)
        {
            return this.List(path, false, true);
        }

        public IDeviceFileInfo[] GetDirectories(string path)
        {
            return this.List(path, true, false);
        }

        public IDeviceFileInfo[] GetFileAndDirectories(string path)
        {
            return this.List(path, true, true);
        }

        public IAsyncTask GetThumbnail(IFileConsumer storage, string path, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return ArchiveTask.Run(() => ArchiveFiles.Thumbnail(this.Local(path), storage, resolution), completed, userState);
        }

        /// <summary>Finds the files and folders under the path whose names hold the key, ignoring case; each folder's finds (their paths) are one page.</summary>
        public IAsyncTask Search(string path, string key, SyncCompletedHandler completed, SyncPageReadHandler pageCompleted, object userState)
        {
            AsyncTask task = null;
            task = new AsyncTask(delegate (AsyncTask t, object state)
            {
                Queue<string> folders = new Queue<string>();
                folders.Enqueue(path);
                while (folders.Count > 0 && !t.IsCancelled)
                {
                    string folder = folders.Dequeue();
                    List<string> found = new List<string>();
                    foreach (IDeviceFileInfo info in this.GetFileAndDirectories(folder))
                    {
                        if (info.IsFolder)
                        {
                            folders.Enqueue(info.Path);
                        }
                        if (info.Name.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            found.Add(info.Path);
                        }
                    }
                    if (found.Count > 0 && pageCompleted != null)
                    {
                        pageCompleted(this, new SyncPageReadEventArgs(found));
                    }
                }
                return !t.IsCancelled;
            }, null, completed, userState);
            task.Start();
            return task;
        }

        private IDeviceFileInfo[] List(string path, bool folders, bool files)
        {
            List<IDeviceFileInfo> list = new List<IDeviceFileInfo>();
            DirectoryInfo directory = new DirectoryInfo(this.Local(path));
            if (directory.Exists)
            {
                foreach (FileSystemInfo info in directory.GetFileSystemInfos())
                {
                    if (info is DirectoryInfo ? folders : files)
                    {
                        list.Add(new ArchiveFileInfo(info, this.Path.Combine(string.IsNullOrEmpty(path) ? "/" : path, info.Name)));
                    }
                }
            }
            return list.ToArray();
        }

        private string Local(string path)
        {
            return this.device.GetLocalPath(path);
        }

        private bool Changed(bool success)
        {
            this.device.IsChanged = true;
            return success;
        }

        private static void CopyDirectory(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, System.IO.Path.Combine(to, System.IO.Path.GetFileName(file)), true);
            }
            foreach (string folder in Directory.GetDirectories(from))
            {
                CopyDirectory(folder, System.IO.Path.Combine(to, System.IO.Path.GetFileName(folder)));
            }
        }
    }
}
