using System;
using System.IO;
using ZALRELIN.Device;
using ZALRELIN.UI.Main;

namespace TunesGo.DeviceRes.MediaCommon
{
    /// <summary>
    /// A song of the device copied into the iTunes media folder and added to the iTunes library
    /// as a track (TrackId).
    /// </summary>
    public class MediaExportItem : IExportItem
    {
        public MediaExportItem(IPlayableMedia media)
        {
            Media = media;
            TrackId = -1;
        }

        public IPlayableMedia Media { get; private set; }

        /// <summary>The library's id of the new track; -1 until it is added.</summary>
        public int TrackId { get; private set; }

        public string Name
        {
            get { return Media.Title; }
        }

        public object Tag { get; set; }

        public long NeedSize
        {
            get { return Media.Size; }
        }

        public ExportResult Result { get; private set; }

        public event EventHandler Begin;

        public event EventHandler Complete;

        public void Excute(BatchExportTask task)
        {
            Begin?.Invoke(this, EventArgs.Empty);
            string folder = Path.Combine(iTunesLibraryHelper.ItunesMediaPath, "Music",
                ValidName(Media.Artist, "Unknown Artist"), ValidName(Media.Album, "Unknown Album"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, ValidName(Media.Title, Media.FileName) + Path.GetExtension(Media.Path));
            if (File.Exists(file))
            {
                file = file.GetNewFileName(1);
            }
            if (Media.Read(file, null).WaitDone())
            {
                lock (iTunesLibraryHelper.SyncRoot)
                {
                    TrackId = iTunesLibraryHelper.Library.AddTrack(file, Media.Title, Media.Artist, Media.Album).TrackId;
                }
                Result = ExportResult.OK;
                RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Media"), 1);
            }
            else
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
                Result = task.IsCancelled ? ExportResult.UserCancelled : ExportResult.Failed;
            }
            Complete?.Invoke(this, EventArgs.Empty);
        }

        private static string ValidName(string name, string empty)
        {
            return string.IsNullOrEmpty(name) ? empty : name.ReplaceFileNameInvalidChars('_');
        }
    }
}
