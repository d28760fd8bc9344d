/*
 * Delivers a Gmail attachment's content or thumbnail to a consumer. It uses a file already on disk
 * when one exists and otherwise downloads the record's URL into a cache directory. Get and
 * GetThumbnail follow the same path: check the local files first, and only then queue a download
 * task. That task's Completed handler writes the downloaded path, size and store medium back into
 * the shared record before handing the file to FileMediaHelper. Because the record is changed
 * after a successful download, a later call finds the file through the local-path check and skips
 * the download. GetCacheFileName builds the cache name from the URL and the bare file name.
 */
using System.Drawing;
using System.IO;
using ZALRELIN.Configuration;
using ZALRELIN.Device.Base;
using ZALRELIN.Tasks.Download;

namespace ZALRELIN.Device.AppData.Data.Gmail
{
    public class GmailAttachment : BaseLocalAttachment<BaseGmailAttachmentRecord>, IGmailAttachment
    {
        internal GmailAttachment(GmailItem owner, BaseGmailAttachmentRecord record)
            : base(record)
        {
        }

        public int Id
        {
            get { return Record.id; }
        }

        public string Url
        {
            get { return Record.url; }
        }

        public string CacheKey
        {
            get { return Record.cacheKey; }
        }

        /// <summary>
        /// After a successful download by Get or GetThumbnail this returns the cached file's path,
        /// because both methods write it back into the record.
        /// </summary>
        public string LocalPath
        {
            get { return Record.localpath; }
        }

        public string Hash
        {
            get { return Record.hash; }
        }

        public string MessageServerPermId
        {
            get { return Record.messageServerPermId; }
        }

        public string DocId
        {
            get { return Record.docId; }
        }

        public string ResourceKey
        {
            get { return Record.resourceKey; }
        }

        /// <summary>
        /// The result comes from one of three sources, tried in order: a FileMediaHelper task over
        /// the local file, the base class's GetData task, or a new download task. It is null when
        /// there is no local file, GetData returns null and the record has no URL.
        /// </summary>
        public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            // An existing local copy takes precedence over the base data source and over any
            // download.
            if (File.Exists(Record.localpath))
            {
                return new FileMediaHelper(Record.localpath, Record.mimeType).Get(storage, completed, userState);
            }

            // The URL download is only a fallback. It runs when the base class produced no task.
            IAsyncTask task = base.GetData(storage, completed, userState);
            if (task == null && !string.IsNullOrEmpty(Record.url))
            {
                // Images and other files are cached in separate directories from the
                // working-directory configuration.
                string dir = Record.mediaType == MediaType.Image
                    ? BaseConfig.Instance.WorkingDirectory.ImageCachePath
                    : BaseConfig.Instance.WorkingDirectory.FileCachePath;
                string name = GetCacheFileName(Record.fileName, Record.url);

                // The download is queued on the shared download service, and this task is what the
                // caller receives. The caller's completed handler is only reached through the
                // Completed handler below.
                IDownloadFileTask downloadTask = DownloadServices.Instance.Tasks.Add(dir, name, Record.url, string.Empty,
                    DownloadFileExistBehavior.ReplaceIfNotCompleted, userState);

                // On failure, or when the file is missing after download, the caller's handler
                // receives the download's own event args. On success it is passed on to
                // FileMediaHelper, so it fires once the file has been served rather than when the
                // download ends.
                downloadTask.Completed += delegate(object sender, SyncCompletedEventArgs e)
                {
                    string file = downloadTask.DestFileName;
                    if (!e.IsSuccessCompleted || !File.Exists(file))
                    {
                        if (completed != null)
                        {
                            completed(sender, e);
                        }
                        return;
                    }

                    // Recording the cached file here makes the next Get or GetThumbnail take the
                    // local-file branch instead of downloading again.
                    Record.localpath = file;
                    Record.path = file;
                    Record.storeMedium = StoreMedium.OPhone;
                    // The size is taken from the file actually on disk, not from any value the
                    // record held before.
                    Record.fileSize = new FileInfo(file).Length;
                    new FileMediaHelper(file, Record.mimeType).Get(storage, completed, userState);
                };

                task = downloadTask;
            }

            return task;
        }

        /// <summary>
        /// The local-source order depends on media type. For images the full file is tried before
        /// the stored thumbnail; for other media the stored thumbnail is tried first. For example,
        /// an image with both files present is thumbnailed from localpath, while a document with
        /// both is thumbnailed from localthumb.
        /// </summary>
        public IAsyncTask GetThumbnail(IFileConsumer destStream, Size resolution, SyncCompletedHandler completed, object userState)
        {
            if (Record.mediaType == MediaType.Image)
            {
                if (File.Exists(Record.localpath))
                {
                    return new FileMediaHelper(Record.fileName, Record.localpath, Record.mimeType).GetThumbnail(destStream, resolution, completed, userState);
                }

                if (File.Exists(Record.localthumb))
                {
                    return new FileMediaHelper(Record.localthumb, Record.mimeType).GetThumbnail(destStream, resolution, completed, userState);
                }
            }
            else
            {
                if (File.Exists(Record.localthumb))
                {
                    return new FileMediaHelper(Record.localthumb, Record.mimeType).GetThumbnail(destStream, resolution, completed, userState);
                }

                if (File.Exists(Record.localpath))
                {
                    return new FileMediaHelper(Record.fileName, Record.localpath, Record.mimeType).GetThumbnail(destStream, resolution, completed, userState);
                }
            }

            // With no usable local file, the full attachment is downloaded and the thumbnail is
            // made from the downloaded file.
            if (!string.IsNullOrEmpty(Record.url))
            {
                string dir = Record.mediaType == MediaType.Image
                    ? BaseConfig.Instance.WorkingDirectory.ImageCachePath
                    : BaseConfig.Instance.WorkingDirectory.FileCachePath;
                string name = GetCacheFileName(Record.fileName, Record.url);

                IDownloadFileTask downloadTask = DownloadServices.Instance.Tasks.Add(dir, name, Record.url, string.Empty,
                    DownloadFileExistBehavior.ReplaceIfNotCompleted, userState);

                downloadTask.Completed += delegate(object sender, SyncCompletedEventArgs e)
                {
                    string file = downloadTask.DestFileName;
                    if (!e.IsSuccessCompleted || !File.Exists(file))
                    {
                        if (completed != null)
                        {
                            completed(sender, e);
                        }
                        return;
                    }

                    Record.localpath = file;
                    Record.path = file;
                    Record.storeMedium = StoreMedium.OPhone;
                    Record.fileSize = new FileInfo(file).Length;
                    new FileMediaHelper(Record.fileName, file, Record.mimeType).GetThumbnail(destStream, resolution, completed, userState);
                };

                return downloadTask;
            }

            // Null means there is no local source and no URL, so no thumbnail can be produced.
            return null;
        }

        /// <summary>
        /// Builds a cache file name of the form "&lt;url-derived name&gt;_&lt;bare file name&gt;".
        /// It falls back to the URL-derived name alone when no usable file name remains.
        /// </summary>
        private static string GetCacheFileName(string fileName, string url)
        {
            string name = fileName;
            if (!string.IsNullOrEmpty(name))
            {
                // Only the part after the last directory or volume separator is kept. For example,
                // "docs/report.pdf" becomes "report.pdf". When no separator is found, sep is -1
                // and Substring(0) keeps the whole name.
                int sep = name.LastIndexOfAny(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar, Path.VolumeSeparatorChar });
                name = name.Substring(sep + 1);
            }

            // Empty names and the special names "." and ".." would not be usable as file names, so
            // they use the URL-derived name only.
            if (string.IsNullOrEmpty(name) || name == "." || name == "..")
            {
                return DownloadImageFileTask.GetImageCacheFileName(url);
            }

            // The URL-derived prefix keeps equal file names from different attachments apart.
            return DownloadImageFileTask.GetImageCacheFileName(url) + "_" + name;
        }
    }
}
