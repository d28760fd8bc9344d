using System.ComponentModel;
using System.IO;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Transfer
{
    /// <summary>
    /// Copies the songs of the source phone to the destination phone; a song there with the same
    /// name and size counts as copied. Songs the destination cannot play are converted first.
    /// </summary>
    public class TransferMusicTask : TransferBaseMediaTask
    {
        protected IAsyncTask curTask = null;
        public event TransferFinishedHandler TransferDataFinished;

        public TransferMusicTask(IMobileDevice sourceDevice, IMobileDevice destDevice, TransferContentsItem transferItem)
            : base(sourceDevice, destDevice, transferItem)
        {
        }

        public override void Cancel()
        {
            base.Cancel();
            if (curTask != null)
                curTask.Cancel();
        }

        protected override bool OnWork(object workUserState)
        {
            IMusicManager destMusicManager = destDevice.MusicManager;
            if (sourceDevice.MusicManager.SyncState != SyncState.Loaded && !sourceDevice.MusicManager.Load(null, null).WaitDone())
                return false;
            if (destMusicManager.SyncState != SyncState.Loaded && !destMusicManager.Load(null, null).WaitDone())
                return false;
            foreach (IAudio music in sourceDevice.MusicManager.Musics)
            {
                if (base.IsCancelled)
                    return false;
                // Empty songs and podcasts are not copied.
                if (music.Size == 0 || music.Category == MediaCategoryType.Podcast)
                    continue;
                bool needConvert = !Global.IsSupportFile(destMusicManager.SupportFileExtensions, music.FileName);
                string newName = Global.ReplaceFileNameInvalidChars(needConvert ? Path.ChangeExtension(music.FileName, destMusicManager.EncodeParams.FormatExt) : music.FileName, '_');
                IAudio existing = null;
                foreach (IAudio destMusic in destMusicManager.Musics)
                {
                    if (string.Compare(destMusic.FileName, newName, true) == 0 && destMusic.Size == music.Size)
                        existing = destMusic;
                }
                if (existing != null)
                {
                    OnUploadCompleted(this, new SyncCompletedEventArgs(null, SyncResult.Success, 0, null));
                    continue;
                }
                IAudio newMusic = destMusicManager.Musics.Add(newName, music.Category);
                if (newMusic != null)
                {
                    TransferMedia(music, newMusic, music.FileName, newName, destMusicManager, needConvert, false);
                }
            }
            return base.OnWork(workUserState);
        }

        /// <summary>Counts a song done, in the item's title and the progress.</summary>
        public override void OnUploadCompleted(object sender, SyncCompletedEventArgs e)
        {
            transferedCount++;
            transferItem.TitleText = string.Format(transferItem.Title, "(" + transferedCount.ToString() + "/" + transferItem.TotalCount.ToString() + ")");
            this.OnProgress(new ProgressChangedEventArgs(0, 1));
            TransferFinishedHandler handler = TransferDataFinished;
            if (handler != null)
                handler(1);
        }
    }
}
