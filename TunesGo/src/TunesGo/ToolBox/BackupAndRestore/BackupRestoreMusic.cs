/*
 * Copies each non-podcast track from the source device's music library to the destination device,
 * and gives each newly added track the same playlist membership it had on the source. OnWork loads
 * both libraries, then passes every source track to TransSingleMusic. That method either finds a
 * matching destination track or adds a new entry and starts the upload. TransMusicPlayList then
 * mirrors the track's playlists. When the destination supports transactions, tracks are grouped
 * into batches that are committed as they fill. The counters transferedCount and
 * transferFailedCount are shared between OnWork and the completion callbacks OnUploadCompleted and
 * ExistsMusicComplete, and Cancel stops the loop through the IsCancelled flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Device;

namespace TunesGo.ToolBox.BackupAndRestore
{
    public class BackupRestoreMusic : TransferMediaBase
    {
        /// <summary>
        /// Holds the transaction commit currently being awaited, so Cancel and the completion
        /// callbacks can cancel it; it is null whenever no commit is in flight.
        /// </summary>
        protected IAsyncTask curTask;
        private bool needConvert;
        /// <summary>
        /// Maps each source track to the destination track added for it in the current batch;
        /// cleared at the start of OnWork and after every commit. Dictionary.Add throws on a
        /// repeated key, and that exception would be logged by the catch in OnWork.
        /// </summary>
        private Dictionary<IPlayableMedia, IPlayableMedia> plMedia = new Dictionary<IPlayableMedia, IPlayableMedia>();

        public BackupRestoreMusic(IMobileDevice sourceDevice, IMobileDevice destDevice, BackupRestoreItem backupRestoreItem) 
            : base(sourceDevice, destDevice, backupRestoreItem)
        {
        }

        /// <summary>
        /// Cancels any pending commit before raising the flag; OnWork checks the flag before and
        /// after each track, and its finally block then rolls back the open transaction.
        /// </summary>
        public override void Cancel()
        {
            if (null != curTask)
            {
                curTask.Cancel();
            }
            base.IsCancelled = true;
        }

        /// <summary>
        /// Returns false as soon as cancellation is seen inside the loop; otherwise returns the
        /// base result. Exceptions are logged and swallowed, so the finally block still closes the
        /// transaction and RejectChanges discards uncommitted local edits.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            plMedia.Clear();
            bool hasTransaction = false;
            IMusicManager destMusicMgr = destDevice.MusicManager;
            // Transactions are used only when this flag is set and the manager also implements
            // IMobileTransaction, which is checked just below.
            bool isSupportedTrans = ((destMusicMgr.SupportSyncMethods & MobileSyncMethods.Transactional) == MobileSyncMethods.Transactional);
            IMobileTransaction transMgr = null;
            int batchCount = 50; //to protect the memory,we commit per some musics

            if (isSupportedTrans)
            {
                transMgr = destMusicMgr as IMobileTransaction;
                isSupportedTrans = (transMgr != null);
            }
            if (isSupportedTrans)
            {
                // If BeginTransaction returns false, hasTransaction stays false and tracks are
                // written without batching or commits.
                batchCount = transMgr.BatchCount;
                hasTransaction = transMgr.BeginTransaction();
            }
            // Both playlist collections and the destination track list are loaded before the loop,
            // because matching existing tracks and playlists reads these collections.
            if (sourceDevice.MusicManager.Playlists.SyncState != SyncState.Loaded)
            {
                (sourceDevice.MusicManager.Playlists.Load(null, null)).WaitDone();
            }
            destDevice.MusicManager.Load(null, null).WaitDone(); 
            if (destDevice.MusicManager.Playlists.SyncState != SyncState.Loaded)
            {
                (destDevice.MusicManager.Playlists.Load(null, null)).WaitDone();
            }
            // Each newly added track raises docCount by two: once through the ref argument inside
            // TransSingleMusic and once below. With a batch count of 50, a commit therefore
            // happens after every 25 new tracks.
            int docCount = 0;

            try
            {
                int curIndex = 0;
                IAsyncTask saveTask;

                foreach (IAudio music in sourceDevice.MusicManager.Musics)
                {
                    curIndex++;
                    if (IsCancelled)
                    {
                        return false;
                    }
                    // Podcasts are skipped entirely and never counted.
                    if (music.Category != MediaCategoryType.Podcast)
                    {
                        if (Global.GetFileSizeStr(music.Size) == "0B") //if the device storage path is wrong,there will be some music with 0 size
                        {
                            // Such tracks are counted as transferred without being copied and
                            // without raising progress.
                            transferedCount++;
                            continue;
                        }

                        needConvert = !Global.IsSupportFile(destDevice.MusicManager.SupportFileExtensions, music.FileName);

                        {
                            IPlayableMedia orgMedia = music;
                            // Null means nothing new was added: the track had zero size, already
                            // existed at the destination with the same size, or Add failed. Only a
                            // non-null result receives playlist mapping.
                            IPlayableMedia newMedia = TransSingleMusic(orgMedia, hasTransaction, ref docCount);

                            if (newMedia != null)
                            {
                                plMedia.Add(orgMedia, newMedia);
                                TransMusicPlayList(orgMedia, newMedia, hasTransaction);
                                docCount++;
                            }
                        }
                        if (IsCancelled)
                        {
                            return false;
                        }

                        // The commit is awaited synchronously before a fresh transaction begins.
                        // If that BeginTransaction fails, the remaining tracks are written without
                        // a transaction.
                        if (hasTransaction && docCount >= batchCount)
                        {
                            curTask = transMgr.Commit();                            
                            curTask.WaitDone();
                            curTask = null;
                            docCount = 0;
                            plMedia.Clear();
                            hasTransaction = transMgr.BeginTransaction();
                        }
                    }
                }
                // While a transaction is open, the playlist save is not awaited here; it goes out
                // with the final commit in the finally block.
                if (null != (saveTask = destDevice.MusicManager.Playlists.Save()))
                {
                    if (!hasTransaction)
                    {
                        saveTask.WaitDone();
                        saveTask = null;
                    }
                }
                // Only a manager that syncs whole lists and not single items needs an explicit
                // save. For example, List|Item masks to List|Item, not List, so it is skipped. A
                // failed save counts as one failed transfer.
                if ((destDevice.MusicManager.SupportSyncMethods & (MobileSyncMethods.List | MobileSyncMethods.Item)) == MobileSyncMethods.List)
                {
                    saveTask = destDevice.MusicManager.Save();
                    if (null != saveTask && !saveTask.WaitDone())
                    {
                        transferFailedCount++;
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.Message, LogLevel.Error);
            }
            finally
            {
                // Cancelled runs roll back. Pending tracks are committed. A transaction with
                // nothing added is rolled back.
                if (hasTransaction)
                {
                    if (IsCancelled)
                    {
                        transMgr.Rollback();
                    }
                    else if (docCount > 0)
                    {
                        curTask = transMgr.Commit();                            
                        curTask.WaitDone();
                        curTask = null;
                        docCount = 0;
                        plMedia.Clear();
                    }
                    else
                    {
                        transMgr.Rollback();
                    }
                }
                destDevice.MusicManager.Musics.RejectChanges();
                destDevice.MusicManager.Playlists.RejectChanges();
            }
            // Zero-size and already-present tracks count as transferred, while failed uploads are
            // subtracted here.
            backupRestoreItem.TransferedFileCount = transferedCount - transferFailedCount;
            return base.OnWork(workUserState);
        }

        /// <summary>
        /// Re-applies playlist mapping outside any transaction for every pair in plMedia, once per
        /// destination playlist. For example, 3 playlists and 10 pairs give 30 calls. Its signature
        /// fits a SyncCompleted handler.
        /// </summary>
        private void RelationPlaylist(object sender, SyncCompletedEventArgs e)
        {
            foreach (IPlaylist pl in destDevice.MusicManager.Playlists)
            {
                foreach (KeyValuePair<IPlayableMedia, IPlayableMedia> pair in plMedia)
                {
                    TransMusicPlayList(pair.Key, pair.Value, false);
                }
            }
        }

        /// <summary>
        /// Finds or creates the destination entry for one source track and starts its upload. It
        /// returns the new entry, or null if nothing was added, and increments index only when an
        /// entry is added.
        /// </summary>
        private IPlayableMedia TransSingleMusic(IPlayableMedia sourceMedia, bool inTransaction, ref int index)
        {
            IMusicManager destMusicMgr = destDevice.MusicManager;

            // The source must be an IFileMedia; otherwise this dereference throws, and the catch
            // in OnWork ends the loop.
            string destFileName = (sourceMedia as IFileMedia).FileName;
            string saveMusicName = destFileName; //auto rename invalid file.
            string extentionName = Path.GetExtension(sourceMedia.Path);

            bool isSrcSupportVideoAlbumManager = ((sourceDevice.VideoManager.Capacitabilities & MediaCapacitability.Transfer) == MediaCapacitability.Transfer);
            bool isDstSupportVideoAlbumManager = ((destDevice.VideoManager.Capacitabilities & MediaCapacitability.Transfer) == MediaCapacitability.Transfer);

            // Unless both devices support video transfer, the destination name is rebuilt from the
            // title plus the source path's extension. For example, title "Song" and a path ending
            // ".mp3" give "Song.mp3". Invalid characters are then replaced with '_'.
            if (!(isSrcSupportVideoAlbumManager && isDstSupportVideoAlbumManager))
            {
                saveMusicName = sourceMedia.Title + extentionName;
            }

            saveMusicName = Global.ReplaceFileNameInvalidChars(saveMusicName, '_');

            if (sourceMedia != null && sourceMedia.Size == 0)
            {
                return null;
            }
            bool needConvert = !Global.IsSupportFile(destMusicMgr.SupportFileExtensions, destFileName);

            // Unsupported formats keep the name but take the encoder's extension. For example,
            // "Song.flac" becomes "Song" with FormatExt as its extension.
            if (needConvert)
            {
                saveMusicName = Path.ChangeExtension(saveMusicName, destMusicMgr.EncodeParams.FormatExt);
            }

            // A track with the same name and exact size counts as already present: it is reported
            // through ExistsMusicComplete and gets no playlist mapping.
            IPlayableMedia destMedia = CheckDestMusicExistModifyFilename(destMusicMgr.Musics, saveMusicName, sourceMedia.Size);

            if (null == destMedia)
            {
                // For restores to a transfer-capable manager, the name becomes a full path under
                // the device root and the configured music folder; backups pass the bare name.
                if (backupRestoreItem.CurTransferType != TransferType.Backup && (destMusicMgr.Capacitabilities & MediaCapacitability.Transfer) == MediaCapacitability.Transfer)
                {
                    string destpath = destDevice.FileManager.Path.Combine(GetRootPath(sourceMedia, destDevice), TGConfig.AppConfig.DeviceMediaPath.MusicPath);
                    saveMusicName = destDevice.FileManager.Path.Combine(destpath, saveMusicName);
                }
                // If Add returns null, the method falls through to the final return with null, and
                // nothing is counted.
                destMedia = destMusicMgr.Musics.Add(saveMusicName, sourceMedia.Category);
                if (null != destMedia)
                {
                    index++;
                    // Upload completion is reported later through OnUploadCompleted, which updates
                    // the counters.
                    TransferMedia(sourceMedia, destMedia, destFileName, saveMusicName, destMusicMgr, needConvert, inTransaction);
                    return destMedia;
                }
            }
            else
            {
                ExistsMusicComplete();
                return null;
            }
            return destMedia;

        }

        /// <summary>
        /// Returns the first destination track whose FileName, or whose Title joined to Extension
        /// with a dot, equals the name case-sensitively and whose size also matches. It returns
        /// null for a null list or when nothing matches.
        /// </summary>
        private IAudio CheckDestMusicExistModifyFilename(IAudioList destlist, string fileName, long sourceMediaLength)
        {
            string newFileName = fileName;
            IAudio archivedMatchMedia = null;
            if (destlist != null)
            {
                foreach (IAudio destMedia in destlist)
                {
                    if (String.Compare(destMedia.FileName, newFileName, false) == 0 || String.Compare(destMedia.Title + "." + destMedia.Extension, newFileName, false) == 0)
                    {
                        if (destMedia.Size == sourceMediaLength)
                        {
                            archivedMatchMedia = destMedia;
                            break;
                        }
                    }

                }
            }
            return archivedMatchMedia;
        }

        /// <summary>
        /// For every source playlist that is not a smart object and contains srcMedia, finds the
        /// destination playlist by case-insensitive title, creating it if missing. It then adds
        /// dstMedia's id unless it is already there. Empty source playlists are recreated by title
        /// but receive no items; playlists that do not contain the track leave plname empty and are
        /// skipped.
        /// </summary>
        private void TransMusicPlayList(IPlayableMedia srcMedia, IPlayableMedia dstMedia, bool inTransaction)
        {
            IAsyncTask destPlst;
            IMusicManager destMusicManager = destDevice.MusicManager;
            if (srcMedia == null || dstMedia == null)
            {
                return;
            }
            IPlaylists dstPlaylists = null;
            if (destMusicManager != null)
            {
                dstPlaylists = destMusicManager.Playlists;
                if (destMusicManager.Playlists.SyncState != SyncState.Loaded)
                {
                    destPlst = destMusicManager.Playlists.Load(null, null);
                    destPlst.WaitDone();
                    destPlst = null;
                }
            }

            if (dstPlaylists == null)
            {
                return;
            }
            IPlaylists srcPlaylists = null;
            if (sourceDevice.MusicManager.Playlists != null)
            {
                srcPlaylists = sourceDevice.MusicManager.Playlists;
                if (sourceDevice.MusicManager.Playlists.SyncState != SyncState.Loaded)
                {
                    destPlst = sourceDevice.MusicManager.Playlists.Load(null, null);
                    destPlst.WaitDone();
                    destPlst = null;
                }
            }
            if (srcPlaylists == null)
            {
                return;
            }
            // Playlists on item-syncing managers are saved right after creation, but the save is
            // awaited only outside a transaction.
            bool isSupportedItem = ((dstPlaylists.SupportSyncMethods & MobileSyncMethods.Item) == MobileSyncMethods.Item);

            foreach (IPlaylist srcPlayList in srcPlaylists)
            {
                if ((srcPlayList as IBaseFolder).Kind == MediaFolderKind.SmartObject)
                {
                    continue;
                }
                IPlaylist dstPlayList = null;
                string plname = string.Empty;
                bool needPlaylistItemMapping = true;


                if (srcPlayList.Items != null && srcPlayList.Items.Count > 0)
                {
                    foreach (IPlaylistItem srcitem in srcPlayList.Items)
                    {
                        if (srcMedia.Id.Equals(srcitem.MediaId) ||
                            //the id types may differ between devices, so compare them as strings too
                            (srcMedia.Id != null && srcitem.MediaId != null && srcMedia.Id.ToString().Equals(srcitem.MediaId.ToString())))
                        {
                            plname = srcPlayList.Title;
                            foreach (IPlaylist dstPlaylist in dstPlaylists)
                            {
                                if (String.Compare(srcPlayList.Title, dstPlaylist.Title, true) == 0)
                                {
                                    dstPlayList = dstPlaylist;
                                    plname = srcPlayList.Title;
                                    break;
                                }

                            }
                            break;
                        }
                    }

                }
                else
                {
                    needPlaylistItemMapping = false;
                    plname = srcPlayList.Title;
                    foreach (IPlaylist dstPlaylist in dstPlaylists)
                    {
                        if (String.Compare(srcPlayList.Title, dstPlaylist.Title, true) == 0)
                        {
                            dstPlayList = dstPlaylist;
                            break;
                        }

                    }
                }


                if (null == dstPlayList && !string.IsNullOrEmpty(plname))
                {
                    dstPlayList = dstPlaylists.Add(plname);

                    if (true == isSupportedItem)
                    {
                        destPlst = dstPlayList.Save();
                        if (destPlst != null && !inTransaction)
                            destPlst.WaitDone();
                        destPlst = null;
                    }

                }
                // The FindById check keeps repeated calls, such as those from RelationPlaylist,
                // from adding the same track twice.
                if (dstPlayList != null && needPlaylistItemMapping && dstPlayList.Items.FindById(dstMedia.Id) == null)
                {
                    dstPlayList.Items.Add(dstMedia.Id);
                }

            }
        }

        /// <summary>
        /// Per-file percentages are not forwarded; overall progress moves one step per track in
        /// OnUploadCompleted and ExistsMusicComplete.
        /// </summary>
        public override void OnMediaProgress(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            int transSize = e.ProgressPercentage;
        }

        /// <summary>
        /// Skipped uploads return before any counting. Failed ones are counted both as transferred
        /// and as failed, so OnWork's subtraction excludes them. For example, the third of ten
        /// tracks puts "(3/10)" into the Title format.
        /// </summary>
        public override void OnUploadCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Skipped)
            {
                //if this media already exists, ignore it
                return;
            }
            transferedCount++;
            backupRestoreItem.TitleText = string.Format(backupRestoreItem.Title, "(" + transferedCount.ToString() + "/" + backupRestoreItem.TotalCount.ToString() + ")");

            if (IsCancelled)
            {
                if (curTask != null)
                {
                    curTask.Cancel();
                }
            }
            if (e.Result == SyncResult.Failed)
            {
                transferFailedCount++;
            }

            ProgressChangedEventArgs progressArg = new ProgressChangedEventArgs(0, 1);
            this.OnProgress(progressArg);
        }

        /// <summary>
        /// Applies the same counting, title update and progress step as a successful upload, for a
        /// track already present at the destination.
        /// </summary>
        public void ExistsMusicComplete()
        {
            transferedCount++;
            backupRestoreItem.TitleText = string.Format(backupRestoreItem.Title, "(" + transferedCount.ToString() + "/" + backupRestoreItem.TotalCount.ToString() + ")");

            if (IsCancelled)
            {
                if (curTask != null)
                {
                    curTask.Cancel();
                }
            }

            ProgressChangedEventArgs progressArg = new ProgressChangedEventArgs(0, 1);
            this.OnProgress(progressArg);
        }
    }
}
