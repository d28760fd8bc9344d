/*
 * Groups three cache categories, each in its own CleanFileList created once in the constructor and
 * never replaced, so list references handed out by the properties stay valid across loads. Loading
 * and cleaning run as tasks that receive this manager and reach the lists through its properties.
 * TotalSize sums the three lists' running totals, so it reflects whatever those lists hold at the
 * moment.
 */
using System;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;

namespace ZALRELIN.Device.DataEraser.SpaceClean.JunkCache
{
    internal class CacheManager : ICacheManager, ISpaceCleanSync
    {
        private CleanFileList photoVideo;
        private CleanFileList itunesMedia;
        private CleanFileList itunesPhoto;
        private SpaceCleanManager owner;

        public CacheManager(SpaceCleanManager owner)
        {
            this.owner = owner;

            photoVideo = new CleanFileList(this.owner);
            itunesMedia = new CleanFileList(this.owner);
            itunesPhoto = new CleanFileList(this.owner);
        }

        #region ICacheMananger members

        /// <summary>
        /// Starts the load task with ExpectTaskState.Synchronizing; GetLoadTask returns the same
        /// task unstarted so a parent task can run it as one of its steps.
        /// </summary>
        public IAsyncTask Load(CleanKind kind, SyncCompletedHandler completed, object userstate)
        {
            return this.GetLoadTask(kind, completed, userstate).Start(ExpectTaskState.Synchronizing);
        }

        internal AsyncTask GetLoadTask(CleanKind kind, SyncCompletedHandler completed = null, object userstate = null)
        {
            return new LoadCacheFilesTask(this, kind, completed, userstate);
        }

        public IAsyncTask Clean(CleanKind kind, SyncCompletedHandler completed = null, object userstate = null)
        {
            DeletedCacheFilesTask task = new DeletedCacheFilesTask(this, kind, completed, userstate);
            task.Start();
            return task;
        }

        public ICleanFileList PhotoVideoCaches
        {
            get { return photoVideo; }
        }

        public ICleanFileList iTunesMediaCaches
        {
            get { return itunesMedia; }
        }

        public ICleanFileList iTunesPhotoCaches
        {
            get { return itunesPhoto; }
        }

        /// <summary>
        /// Example: lists totalling 10, 20 and 30 bytes give 60.
        /// </summary>
        public Int64 TotalSize
        {
            get
            {
                return PhotoVideoSize + iTunesMediaSize + iTunesPhotoSize;
            }
        }

        public Int64 PhotoVideoSize
        {
            get { return photoVideo.TotalSize; }
        }

        public Int64 iTunesMediaSize
        {
            get { return itunesMedia.TotalSize; }
        }

        public Int64 iTunesPhotoSize
        {
            get { return itunesPhoto.TotalSize; }
        }

        #endregion

        public SpaceCleanManager Owner
        {
            get { return this.owner; }
        }
    }
}
