// Stand-in for an Android phone's storage service: the stand-in phone's storage, and the card wipe the
// daemon runs: it clears the card (the phone's shared storage folder), then at once reports "clearfinish"
// and "wipefinish" as storageinfo packets, before the wipe's task ends.
using System;

namespace ZALRELIN.Device.Android
{
    public class AndroidStorageInfos : IStorageSpaceInfos
    {
        private readonly AndroidDevice device;
        private readonly IStorageSpaceInfos storage;
        private volatile bool cancelled;

        public AndroidStorageInfos(AndroidDevice device, IStorageSpaceInfos storage)
        {
            this.device = device;
            this.storage = storage;
        }

        public event EventHandler MountedChanged
        {
            add { this.storage.MountedChanged += value; }
            remove { this.storage.MountedChanged -= value; }
        }

        public IStorageSpaceInfo Memory
        {
            get { return this.storage.Memory; }
        }

        public IStorageSpaceInfo Card
        {
            get { return this.storage.Card; }
        }

        public IStorageSpaceInfo ExternalCard
        {
            get { return this.storage.ExternalCard; }
        }

        public SyncState SyncState
        {
            get { return this.storage.SyncState; }
        }

        public MobileSyncSupports SyncSupports
        {
            get { return this.storage.SyncSupports; }
        }

        public int SyncVersion
        {
            get { return this.storage.SyncVersion; }
        }

        public IAsyncTask Load(SyncCompletedHandler completed = null, object userState = null)
        {
            return this.storage.Load(completed, userState);
        }

        IAsyncTask IMobileReadSync.Load(SyncCompletedHandler completed, object userState)
        {
            return this.storage.Load(completed, userState);
        }

        /// <summary>Forgets the figures read, so the next look reads them anew (they are read when asked for).</summary>
        public void Reset()
        {
        }

        /// <summary>Clears the card; the phone reports the end of the wipe by packets.</summary>
        public IAsyncTask WipeSdcard(SyncCompletedHandler completed = null, object userState = null)
        {
            AsyncTask task = new AsyncTask(delegate (AsyncTask t, object state)
            {
                this.cancelled = false;
                this.device.ClearFolder(this.device.StorageRoot);
                this.device.Session.PacketDispatcher.Send("storageinfo", this.cancelled ? "failed" : "clearfinish");
                this.device.Session.PacketDispatcher.Send("storageinfo", "wipefinish");
                return true;
            }, null, completed, userState);
            task.Start();
            return task;
        }

        public IAsyncTask CancelWipeSdcard(SyncCompletedHandler completed = null, object userState = null)
        {
            this.cancelled = true;
            return new DummyAsyncTask(true, completed, userState);
        }
    }
}
