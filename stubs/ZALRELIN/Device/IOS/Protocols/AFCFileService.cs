// Stand-in for AFC, an iPhone's file service: the media folder (com.apple.afc) or the crash logs
// (com.apple.crashreportcopymobile) of the stand-in phone, kept under its folder's Files.
using System;
using System.Collections.Generic;
using System.IO;

namespace ZALRELIN.Device.IOS.Protocols
{
    public class AFCFileService : IDisposable
    {
        public const string CrashReportService = "com.apple.crashreportcopymobile";
        private readonly AMDevice device;
        private readonly string root;

        public AFCFileService(AMDevice device)
            : this(device, "com.apple.afc")
        {
        }

        public AFCFileService(AMDevice device, string serviceName)
        {
            this.device = device;
            this.root = serviceName == CrashReportService ? "/var/mobile/Library/Logs/CrashReporter" : IOSDevice.MediaRoot;
        }

        private string Local(string path)
        {
            return this.device.Phone.GetLocalPath(this.root + "/" + (path ?? string.Empty).TrimStart('/'));
        }

        private static string Child(string dir, string name)
        {
            return dir.TrimEnd('/') + "/" + name;
        }

        public bool FileExists(string path)
        {
            return File.Exists(this.Local(path));
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(this.Local(path));
        }

        public bool CreateDirectory(string path)
        {
            Directory.CreateDirectory(this.Local(path));
            this.device.Phone.IsChanged = true;
            return true;
        }

        public bool DeleteFile(string path)
        {
            string local = this.Local(path);
            if (!File.Exists(local))
            {
                return false;
            }
            File.Delete(local);
            this.device.Phone.IsChanged = true;
            return true;
        }

        /// <summary>Deletes the folder with all it holds (only when empty with recursive off).</summary>
        public bool DeleteDirectory(string path, bool recursive = true)
        {
            string local = this.Local(path);
            if (!Directory.Exists(local) || (!recursive && Directory.GetFileSystemEntries(local).Length > 0))
            {
                return false;
            }
            Directory.Delete(local, recursive);
            this.device.Phone.IsChanged = true;
            return true;
        }

        public bool Rename(string path, string newPath)
        {
            string local = this.Local(path);
            string target = this.Local(newPath);
            if (File.Exists(local))
            {
                File.Move(local, target);
            }
            else if (Directory.Exists(local))
            {
                Directory.Move(local, target);
            }
            else
            {
                return false;
            }
            this.device.Phone.IsChanged = true;
            return true;
        }

        public ICollection<string> GetFiles(string dir)
        {
            return this.GetFiles(dir, AFCFileType.File);
        }

        public ICollection<string> GetFiles(string dir, AFCFileType type)
        {
            List<string> result = new List<string>();
            DirectoryInfo local = new DirectoryInfo(this.Local(dir));
            if (local.Exists)
            {
                foreach (FileSystemInfo entry in local.GetFileSystemInfos())
                {
                    if (((entry is DirectoryInfo ? AFCFileType.Directory : AFCFileType.File) & type) != 0)
                    {
                        result.Add(Child(dir, entry.Name));
                    }
                }
            }
            return result;
        }

        public ICollection<string> GetDirectories(string dir)
        {
            List<string> result = new List<string>();
            DirectoryInfo local = new DirectoryInfo(this.Local(dir));
            if (local.Exists)
            {
                foreach (DirectoryInfo entry in local.GetDirectories())
                {
                    result.Add(Child(dir, entry.Name));
                }
            }
            return result;
        }

        /// <summary>The entries of the folder of the kinds asked for (with recursive set, of its subfolders too).</summary>
        public ICollection<IFileSystemInfo> GetFilesInfo(IFileSystemInfo parent, string dir, FileSystemType types, bool recursive)
        {
            return this.GetFilesInfo(parent, dir, info => (info.FileType & types) != 0, recursive);
        }

        /// <summary>The entries of the folder the predicate takes (with recursive set, of its subfolders too).</summary>
        public ICollection<IFileSystemInfo> GetFilesInfo(IFileSystemInfo parent, string dir, Predicate<IFileSystemInfo> match, bool recursive)
        {
            List<IFileSystemInfo> result = new List<IFileSystemInfo>();
            DirectoryInfo local = new DirectoryInfo(this.Local(dir));
            if (local.Exists)
            {
                foreach (FileSystemInfo entry in local.GetFileSystemInfos())
                {
                    AFCFileInfo info = new AFCFileInfo(Child(dir, entry.Name), entry);
                    if (match(info))
                    {
                        result.Add(info);
                    }
                    if (recursive && entry is DirectoryInfo)
                    {
                        result.AddRange(this.GetFilesInfo(info, info.FullName, match, true));
                    }
                }
            }
            return result;
        }

        public Stream OpenRead(string path)
        {
            return File.OpenRead(this.Local(path));
        }

        /// <summary>Opens the file for reading and writing, made when missing.</summary>
        public Stream Open(string path, AFCFileMode mode)
        {
            string local = this.Local(path);
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            this.device.Phone.IsChanged = true;
            return new FileStream(local, FileMode.OpenOrCreate, FileAccess.ReadWrite);
        }

        /// <summary>Copies the phone's file to the local file.</summary>
        public IAsyncTask GetFile(string path, string localFile)
        {
            return this.GetFile(path, new FileConsumer(localFile), null, null);
        }

        public IAsyncTask GetFile(string path, string localFile, SyncCompletedHandler completed, object userState)
        {
            return this.GetFile(path, new FileConsumer(localFile), completed, userState);
        }

        public IAsyncTask GetFile(string path, IFileConsumer storage, SyncCompletedHandler completed = null, object userState = null)
        {
            return this.Run(delegate
            {
                string local = this.Local(path);
                if (!File.Exists(local))
                {
                    return false;
                }
                using (Stream input = File.OpenRead(local))
                using (Stream output = storage.Create(FileOptions.SequentialScan))
                {
                    input.CopyTo(output);
                }
                return true;
            }, completed, userState);
        }

        /// <summary>Writes the local file to the phone.</summary>
        public IAsyncTask PutFile(string path, string localFile, SyncCompletedHandler completed, object userState)
        {
            return this.PutFile(path, new FileProvider(localFile), completed, userState);
        }

        public IAsyncTask PutFile(string path, IFileProvider source, SyncCompletedHandler completed = null, object userState = null)
        {
            return this.Run(delegate
            {
                string local = this.Local(path);
                Directory.CreateDirectory(Path.GetDirectoryName(local));
                using (Stream input = source.OpenRead(FileOptions.SequentialScan))
                using (Stream output = File.Create(local))
                {
                    input.CopyTo(output);
                }
                this.device.Phone.IsChanged = true;
                return true;
            }, completed, userState);
        }

        private IAsyncTask Run(Func<bool> work, SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask((t, s) => work(), null, completed, userState);
            task.Start();
            return task;
        }

        public void Dispose()
        {
        }
    }
}
