using System;
using System.IO;
using TunesGo;
using TunesGo.DeviceRes.MediaCommon;
using ZALRELIN.Device;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    /// <summary>
    /// A song of the phone copied into the iTunes media folder: a song the library lacks becomes a
    /// new track, a track that lost its file gets the copy.
    /// </summary>
    public class SmartMediaExportItem : IExportItem
    {
        private readonly MediaMatchInfo info;

        public SmartMediaExportItem(MediaMatchInfo info)
        {
            this.info = info;
        }

        public string Name
        {
            get { return this.info.Media.Title; }
        }

        public object Tag { get; set; }

        public long NeedSize
        {
            get { return this.info.Media.Size; }
        }

        public ExportResult Result { get; private set; }

        public event EventHandler Begin;

        public event EventHandler Complete;

        public void Excute(BatchExportTask task)
        {
            if (this.Begin != null)
            {
                this.Begin(this, EventArgs.Empty);
            }
            IPlayableMedia media = this.info.Media;
            string folder = Path.Combine(iTunesLibraryHelper.ItunesMediaPath, "Music", ValidName(media.Artist, "Unknown Artist"), ValidName(media.Album, "Unknown Album"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, ValidName(media.Title, Path.GetFileNameWithoutExtension(media.FileName)) + Path.GetExtension(media.FileName));
            if (File.Exists(file))
            {
                file = file.GetNewFileName(1);
            }
            if (media.Read(file, null).WaitDone())
            {
                lock (iTunesLibraryHelper.SyncRoot)
                {
                    if (this.info.IsExsistInItunes)
                    {
                        iTunesLibraryHelper.Library.Tracks.Find(this.info.TrackId).Path = file;
                    }
                    else
                    {
                        this.info.TrackId = iTunesLibraryHelper.Library.AddTrack(file, media.Title, media.Artist, media.Album).TrackId;
                    }
                }
                this.Result = ExportResult.OK;
            }
            else
            {
                File.Delete(file);
                this.Result = task.IsCancelled ? ExportResult.UserCancelled : ExportResult.Failed;
            }
            if (this.Complete != null)
            {
                this.Complete(this, EventArgs.Empty);
            }
        }

        private static string ValidName(string name, string empty)
        {
            return string.IsNullOrEmpty(name) ? empty : PathUtils.ReplaceFileNameInvalidChars(name, '_');
        }
    }
}
