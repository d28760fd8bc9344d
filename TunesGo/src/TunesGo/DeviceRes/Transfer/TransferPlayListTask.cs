/*
 * Copies the music playlists of one device, with the songs in them, onto another device. OnWork
 * loads both devices' playlist lists and walks each non-smart source playlist. It recreates empty
 * playlists by title. For each song it calls TransSingleMusic to reuse or upload the destination
 * copy, then TransMusicPlayList to put that copy into every matching destination playlist. When
 * the destination supports transactions, `index` counts queued operations and commits happen in
 * batches. The finally block rolls back or commits the rest and discards pending list edits, while
 * OnUploadCompleted drives progress and the title counter.
 */
namespace TunesGo.DeviceRes.Transfer
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using ZALRELIN.Common;
    using ZALRELIN.Device;
    using System.Linq;

    /// <summary>
    /// Runs one playlist transfer; shares transferedCount, transferItem and the device pair with
    /// the base media task.
    /// </summary>
    public class TransferPlayListTask : TransferBaseMediaTask
    {
        /// <summary>
        /// Set for each song in OnWork to true when the destination's supported extensions do not
        /// include that song's file name.
        /// </summary>
        private bool needConvert;
        /// <summary>
        /// Counts upload completion events whose result is not Progress; on WinPhone8 only every
        /// second one advances progress.
        /// </summary>
        private int transferedMusicCount;
        /// <summary>
        /// The save or commit task being waited on, kept so Cancel and OnUploadCompleted can cancel
        /// it; null between steps.
        /// </summary>
        protected IAsyncTask curTask;
        private bool IsErased;
        /// <summary>
        /// Destination playlist collection, reassigned on every TransMusicPlayList call.
        /// </summary>
        private IPlaylists targetPlayLists;
        /// <summary>
        /// Number of completions that raised progress; the numerator of the scaled count shown in
        /// the title.
        /// </summary>
        private int realTransCount;
        /// <summary>
        /// Source media ids already placed into playlists. One TransMusicPlayList call handles
        /// every source playlist that holds the song, so later appearances of the same song are
        /// skipped.
        /// </summary>
        private List<object> MediaIdList = new List<object>();

        public override void Cancel()
        {
            // Base cancellation runs first, then any in-flight save or commit task is cancelled as
            // well.
            base.Cancel();
            if (this.curTask != null)
            {
                this.curTask.Cancel();
            }
        }

        public TransferPlayListTask(IMobileDevice sourceDevice, IMobileDevice destDevice, TransferContentsItem transferItem, bool isErased = false)
            : base(sourceDevice, destDevice, transferItem)
        {
            IsErased = isErased;
        }

        /// <summary>
        /// Returns false when cancelled or when an exception is caught, otherwise the base result;
        /// the finally block runs in every case.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            // True only while a destination transaction is open; it decides whether saves are
            // waited on at once or deferred to a commit.
            bool inTransation = false;
            IMusicManager toMusicManager = this.destDevice.MusicManager;

            // Transactions are used only when the target both reports MobileSyncMethods.Transaction and
            // its music manager actually implements IMobileTransaction; otherwise work is saved
            // item by item and batchCount stays at 50 without being used.
            bool flag2 = ((IMobileSync)toMusicManager).SupportSyncMethods.HasFlag(MobileSyncMethods.Transaction);
            IMobileTransaction transaction = null;
            int batchCount = 50;
            if (flag2)
            {
                transaction = toMusicManager as IMobileTransaction;
                flag2 = transaction != null;
            }
            if (flag2)
            {
                // The transaction's own batch size replaces the default of 50.
                batchCount = transaction.BatchCount;
                inTransation = transaction.BeginTransaction();
            }
            // Counts operations queued since the last commit (playlist creates, song uploads,
            // playlist saves), compared against batchCount.
            int index = 0;
            if (this.sourceDevice.MusicManager.Playlists.SyncState != SyncState.Ready) //get playlists data
            {
                this.sourceDevice.MusicManager.Playlists.Load(null, null).WaitDone();
            }
            if (this.destDevice.MusicManager.Playlists.SyncState != SyncState.Ready) //get playlists data
            {
                this.destDevice.MusicManager.Playlists.Load(null, null).WaitDone();
            }
            try
            {
                foreach (IPlaylist SrcListPlaylist in this.sourceDevice.MusicManager.Playlists)
                {
                    // Smart playlists are skipped entirely and are not counted in transferedCount.
                    if (SrcListPlaylist.Kind != MediaFolderKind.SmartPlaylist)
                    {
                        // transferedCount rises once per non-smart playlist and again for each
                        // zero-size song, feeding the "(n/total)" title text.
                        transferedCount++;
                        bool isCreate = false;
                        // An empty playlist is created on the destination only when no playlist
                        // there has the same title, compared case-insensitively, so "Rock" matches
                        // "ROCK".
                        if (SrcListPlaylist.Items.Count <= 0)
                        {//empty playlist
                            foreach (IPlaylist PlayList in toMusicManager.Playlists)
                            {
                                if (string.Compare(SrcListPlaylist.Title, PlayList.Title, true) == 0)
                                {
                                    isCreate = true;
                                    break;
                                }
                            }
                            if (!isCreate)//empty playlist
                            {
                                index++;
                                IPlaylist playlist = toMusicManager.Playlists.Add(SrcListPlaylist.Title);
                                // Inside a transaction the save is left to the next commit;
                                // otherwise it is waited on and the title becomes, for example,
                                // "(3/10)".
                                this.curTask = playlist.Save(null, null);
                                if ((this.curTask != null) && !inTransation)
                                {
                                    this.curTask.WaitDone();
                                    this.transferItem.TitleText = string.Format(this.transferItem.Title, "(" + this.transferedCount.ToString() + "/" + this.transferItem.TotalCount.ToString() + ")");
                                    this.curTask.Dispose();
                                }
                                this.curTask = null;
                            }
                            continue;
                        }
                        foreach (IPlaylistItem playItem in SrcListPlaylist.Items)
                        {
                            if (this.IsCancelled)
                            {
                                return false;
                            }
                            // Source song looked up by the playlist item's media id.
                            IPlayableMedia SrcMedia = this.sourceDevice.MusicManager.Musics.Find(playItem.MediaId);
                            // Zero-size songs are not uploaded but still count as transferred.
                            if (SrcMedia.Size <= 0)
                            {
                                transferedCount++;
                            }
                            else
                            {
                                this.needConvert = !Global.IsSupportFile(this.destDevice.MusicManager.SupportFileExtensions, SrcMedia.FileName);

                                // Returns an existing destination song with a matching name, a
                                // newly uploaded one, or null if the upload failed.
                                IPlayableMedia DstMedia = TransSingleMusic(SrcMedia, inTransation, ref index);
                                // Playlist membership is handled once per source media id, since
                                // TransMusicPlayList already covers every playlist containing that
                                // song.
                                if (DstMedia != null && !this.MediaIdList.Contains(playItem.MediaId))
                                {
                                    this.MediaIdList.Add(playItem.MediaId);
                                    TransMusicPlayList(SrcMedia, DstMedia, inTransation, ref index);
                                }

                                Console.WriteLine(">>>>>>>>>>>>>84:" + this.destDevice.MusicManager.Playlists[0].Items.Count.ToString());
                                if (this.IsCancelled)
                                {
                                    return false;
                                }
                                // With batchCount 50, the operation that brings index to 50
                                // triggers a commit, a wait, a reset to 0 and a new transaction.
                                if (inTransation && index >= batchCount)
                                {
                                    this.curTask = transaction.Commit(null, null);
                                    this.curTask.WaitDone();
                                    this.curTask.Dispose();
                                    index = 0;
                                    inTransation = transaction.BeginTransaction();
                                }
                                Console.WriteLine(">>>>>>>>>>>>>96:" + this.destDevice.MusicManager.Playlists[0].Items.Count.ToString());
                            }
                        }
                    }
                }

                // Saves the destination playlist collection; inside a transaction the wait is left
                // to the final commit.
                IAsyncTask task = this.destDevice.MusicManager.Playlists.Save(null, null, null);
                if ((task != null) && !inTransation)
                {
                    task.WaitDone();
                    task = null;	
                }

                // A whole-manager save happens only when List sync is supported and Item sync is
                // not; flags List|Item mask to List|Item, which differs from List, so the save is
                // skipped.
                if ((this.destDevice.MusicManager.SupportSyncMethods & (MobileSyncMethods.List | MobileSyncMethods.Item)) == MobileSyncMethods.List)
                {
                    task = this.destDevice.MusicManager.Save(null, null, null);
                    if (task != null)
                    {
                        task.WaitDone();
                    }
                }

            }
            catch (Exception ex)
            {
                // Only the message is logged; the finally block still rolls back or commits.
                Loger.WriteLine(ex.Message, LogLevel.Error);
                return false;
            }
            finally
            {
                if (inTransation)
                {
                    // A cancelled run rolls back everything queued since the last commit; earlier
                    // committed batches stay.
                    if (base.IsCancelled)
                    {
                        transaction.Rollback();
                    }
                    else
                    {
                        // Commits the partial batch left after the loop, if any operation is
                        // pending.
                        if (index > 0)
                        {
                            this.curTask = transaction.Commit(null, null);
                            this.curTask.WaitDone();
                            this.curTask.Dispose();
                        }
                        curTask = null;
                        index = 0;
                    }
                    
                    Console.WriteLine(">>>>>>>>>>>>>138:" + this.destDevice.MusicManager.Playlists[0].Items.Count.ToString());
                    this.transferItem.TitleText = string.Format(this.transferItem.Title, "(" + this.transferedCount.ToString() + "/" + this.transferItem.TotalCount.ToString() + ")");
                }
                (this.destDevice.MusicManager.Musics as IDataItemList).RejectChanges();
                (this.destDevice.MusicManager.Playlists as IDataItemList).RejectChanges(); 
            }
        return base.OnWork(workUserState);
        }

        /// <summary>
        /// Builds the destination file name, then reuses a destination song with that name or adds
        /// and uploads a new one; returns null for zero-size sources or failed uploads.
        /// </summary>
        private IPlayableMedia TransSingleMusic(IPlayableMedia sourceMedia, bool inTransaction, ref int index)
        {
            IMusicManager srcMan = this.sourceDevice.MusicManager;
            IMusicManager destMan = this.destDevice.MusicManager;
            string srcFileName = sourceMedia.FileName;
            string fileName = srcFileName;
            string srcfileExt = System.IO.Path.GetExtension(sourceMedia.Path);
            // Unless both devices report Metadata capability on their video managers, the name
            // becomes title plus source extension, e.g. Title "Song" with path "a.m4a" gives
            // "Song.m4a".
            bool flag = (this.destDevice.VideoManager.Capacitabilities & MediaCapacitability.Metadata) == MediaCapacitability.Metadata;
            if (!(((this.sourceDevice.VideoManager.Capacitabilities & MediaCapacitability.Metadata) == MediaCapacitability.Metadata) && flag))
            {
                fileName = sourceMedia.Title + srcfileExt;
            }
            // Characters not allowed in file names become underscores.
            fileName = Global.ReplaceFileNameInvalidChars(fileName, '_');
            if ((sourceMedia != null) && (sourceMedia.Size == 0L))
            {
                return null;
            }
            // Unsupported source formats are converted, so the name takes the encoder's extension,
            // e.g. "Song.flac" becomes "Song.mp3" when FormatExt is mp3.
            bool isTrans = !Global.IsSupportFile(destMan.SupportFileExtensions, srcFileName);
            if (isTrans)
            {
                fileName = System.IO.Path.ChangeExtension(fileName, destMan.EncodeParams.FormatExt);
            }
            // A match means no upload happens and index is not incremented.
            IPlayableMedia destMedia = CheckDestMusicExistModifyFilename(destMan.Musics, fileName);
            if (destMedia == null)
            {
                destMedia = destMan.Musics.Add(fileName, sourceMedia.Category);
                if ((destMedia != null) && !this.MediaIdList.Contains(sourceMedia.Id))
                {
                    // Only a started upload counts toward the transaction batch.
                    index++;
                    // A failed transfer returns null so the caller skips playlist placement for
                    // this song.
                    if (!TransferMedia(sourceMedia, destMedia, srcFileName, fileName, destMan, isTrans, inTransaction))
                    {
                        destMedia = null;
                    }
                }
            }
            return destMedia;
        }

        /// <summary>
        /// Linear search returning the first destination audio whose FileName, or Title plus "."
        /// plus Extension, equals the name case-sensitively; null when none matches or the list is
        /// null.
        /// </summary>
        private IAudio CheckDestMusicExistModifyFilename(IAudioList destlist, string fileName)
        {
            string dstFileName = fileName;
            IAudio mp3 = null;
            if (destlist != null)
            {
                foreach (IAudio dest in destlist)
                {
                    if ((string.Compare(dest.FileName, dstFileName, false) == 0) || (string.Compare(dest.Title + "." + dest.Extension, dstFileName, false) == 0))
                    {
                        mp3 = dest;
                        break;
                    }
                }
            }
            return mp3;
        }

        /// <summary>
        /// Walks every source playlist, finds those holding srcMedia, makes sure a destination
        /// playlist with the same title exists, and adds dstMedia's id there if missing. Empty
        /// source playlists are also matched or created, without adding the song.
        /// </summary>
        private void TransMusicPlayList(IPlayableMedia srcMedia, IPlayableMedia dstMedia, bool inTransaction, ref int index)
        {
            IAsyncTask task;
            IMusicManager destMan = this.destDevice.MusicManager;
            if ((srcMedia == null) || (dstMedia == null))
            {
                return;
            }

            if (destMan != null)
            {
                this.targetPlayLists = destMan.Playlists;
                if (destMan.Playlists.SyncState != SyncState.Ready) //get playlists data
                {
                    task = destMan.Playlists.Load(null, null);
                    task.WaitDone();
                    task = null;
                }
            }
            if (this.targetPlayLists == null)
            {
                return;
            }
            IPlaylists playlists = null;
            if (this.sourceDevice.MusicManager.Playlists != null)
            {
                playlists = this.sourceDevice.MusicManager.Playlists;
                if (this.sourceDevice.MusicManager.Playlists.SyncState != SyncState.Ready) //get playlists data
                {
                    task = this.sourceDevice.MusicManager.Playlists.Load(null, null);
                    task.WaitDone();
                    task = null;
                }
            }
            if (playlists == null)
            {
                return;
            }

            // Only when the destination playlists support Item sync is each new playlist saved on
            // its own and counted in index.
            bool isAddToPlaylist = ((IMobileSync)this.targetPlayLists).SupportSyncMethods.HasFlag(MobileSyncMethods.Item);
            foreach (IPlaylist playlist1 in playlists)
            {
                IPlaylist dstPlaylist = null;
                string title = string.Empty;
                bool isPlaylistHasDstMedia = true;
                if (playlist1.Items != null && playlist1.Items.Count > 0)
                {
                    foreach (IPlaylistItem item in playlist1.Items)
                    {
                        // Ids are compared directly and by string form, so boxed ids of different
                        // types, such as 5 and "5", still match.
                        if (srcMedia.Id.Equals(item.MediaId) || (srcMedia.Id != null && item.MediaId != null && srcMedia.Id.ToString().Equals(item.MediaId.ToString())))
                        {
                            title = playlist1.Title;
                            foreach (IPlaylist playlist2 in this.targetPlayLists)//目标设备是否存在这个歌单
                            {
                                if (string.Compare(playlist1.Title, playlist2.Title, true) == 0)//目标设备存在这个歌单
                                {
                                    dstPlaylist = playlist2;
                                    title = playlist1.Title;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
                else
                {
                    // Empty source playlists get a destination playlist, but the song is not added
                    // to them.
                    isPlaylistHasDstMedia = false;
                    title = playlist1.Title;
                    foreach (IPlaylist playlist2 in this.targetPlayLists)
                    {
                        if (string.Compare(playlist1.Title, playlist2.Title, true) == 0)
                        {
                            dstPlaylist = playlist2;
                            break;
                        }
                    }
                }

                // Playlists that do not contain the song leave title empty and are skipped; a
                // matched or empty playlist without a destination copy is added here.
                if ((dstPlaylist == null) && !string.IsNullOrEmpty(title))//歌单名存在,且播放列表没有创建,在各自歌单中添加新列表前做检查
                {
                    
                    dstPlaylist = this.targetPlayLists.Add(title);
                    if (isAddToPlaylist)
                    {
                        index++;
                        task = dstPlaylist.Save(null, null);
                        if ((task != null) && !inTransaction)
                        {
                            task.WaitDone();
                        }
                        task = null;
                    }
                }
                // Adds the song only if its id is not already listed, avoiding duplicate entries
                // when the song was placed earlier.
                if ((dstPlaylist != null) && isPlaylistHasDstMedia)//找到对应的播放列表,检查是否因传输项选择不同而存在的歌曲
                {
                    bool isExist = false;
                    foreach (IPlaylistItem item in dstPlaylist.Items)
                    {
                        if (item.MediaId.Equals(dstMedia.Id))
                        {
                            isExist = true;
                            break;
                        }
                    }

                    if (!isExist)
                    {
                        dstPlaylist.Items.Add(dstMedia.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Left empty: progress is raised from upload completions instead.
        /// </summary>
        public override void OnMediaProgress(object sender, ProgressChangedEventArgs e)
        {
        }

        public override void OnUploadCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Intermediate Progress results do not count as finished uploads.
            if (e.Result != SyncResult.Progress)
            {
                this.transferedMusicCount++;
                if (base.IsCancelled && (curTask != null))
                {
                    this.curTask.Cancel();
                }
            }
            ProgressChangedEventArgs progressArg = new ProgressChangedEventArgs(0, 1);
            // On WinPhone8 only even completion counts raise progress, so completions 1 to 4 raise
            // it at 2 and 4; other platforms raise it on every call.
            if (
                this.destDevice.DeviceInfo.OSPlatform == MobilePlatformID.WinPhone8
                && (transferedMusicCount % 2) == 0)
            {
                this.realTransCount++;
                OnProgress(progressArg);
            }
            else if (destDevice.DeviceInfo.OSPlatform != MobilePlatformID.WinPhone8)
            {
                this.realTransCount++;
                OnProgress(progressArg);
            }

            var task=transferItem as PlaylistTransferItem;
            // Scales finished songs onto the playlist total; TotalCount 10, TotalMusicCount 40 and
            // realTransCount 12 give 120/40 = 3, shown as "(3/10)", with integer division
            // truncating.
            var count=(transferItem.TotalCount * realTransCount) / task.TotalMusicCount;
            this.transferItem.TitleText = string.Format(this.transferItem.Title, "(" + count.ToString() + "/" + this.transferItem.TotalCount.ToString() + ")");
        }
    }
}
