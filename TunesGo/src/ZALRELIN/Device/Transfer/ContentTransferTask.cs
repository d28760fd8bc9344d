using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using ZALRELIN.Common;

namespace ZALRELIN.Device.Transfer
{
    /// <summary>
    /// Copies one kind of content from the source device to the destination: loads both sides
    /// (erasing the destination's first with DeleteAllBeforeCopy), lets DetermineTasks choose the
    /// items (all of the kind on the source when it sets none), copies them one by one, then saves
    /// the destination.
    /// </summary>
    public abstract class ContentTransferTask : AsyncTask
    {
        protected ContentTransferTask(IMobileDevice sourceDevice, IMobileDevice destDevice, TransferOptions options, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.SourceDevice = sourceDevice;
            this.DestDevice = destDevice;
            this.Options = options;
        }

        /// <summary>Raised after each item, with the item as user state.</summary>
        public event SyncCompletedHandler ItemCompleted;

        /// <summary>The progress of loading the source.</summary>
        public event ProgressChangedEventHandler LoadProgressChanged;

        /// <summary>Raised once both sides are loaded, before the items are taken.</summary>
        public event EventHandler DetermineTasks;

        public IEnumerable TransferItems { get; set; }

        public int TransferCount { get; private set; }

        public int SucceededCount { get; private set; }

        protected IMobileDevice SourceDevice { get; private set; }

        protected IMobileDevice DestDevice { get; private set; }

        protected TransferOptions Options { get; private set; }

        protected abstract IMobileReadSync SourceData { get; }

        protected abstract IMobileReadSync DestData { get; }

        /// <summary>All the items of the kind on the source.</summary>
        protected abstract IEnumerable GetSourceItems();

        /// <summary>Copies one item; true when it reached the destination.</summary>
        protected abstract bool TransferItem(object item);

        /// <summary>Writes what was added to the destination.</summary>
        protected virtual bool SaveDest()
        {
            IMobileListSync list = this.DestData as IMobileListSync;
            return list == null || list.Save(null, null, null).WaitDone();
        }

        protected override bool OnWork(object workUserState)
        {
            IAsyncTask load = null;
            if (this.SourceData.SyncState != SyncState.Loaded)
            {
                load = this.SourceData.Load(null, null);
                load.ProgressChanged += this.LoadProgressChanged;
            }
            if ((load != null && !load.WaitDone()) || this.IsCancelled)
            {
                return false;
            }
            IMobilePrepareSaveSync erasable = this.DestData as IMobilePrepareSaveSync;
            if ((this.Options & TransferOptions.DeleteAllBeforeCopy) != 0 && erasable != null)
            {
                load = erasable.PrepareSave(PurposeOfPrepareSave.Erase, null, null);
            }
            else
            {
                load = this.DestData.SyncState == SyncState.Loaded ? null : this.DestData.Load(null, null);
            }
            if ((load != null && !load.WaitDone()) || this.IsCancelled)
            {
                return false;
            }
            EventHandler determine = this.DetermineTasks;
            if (determine != null)
            {
                determine(this, EventArgs.Empty);
            }
            List<object> items = new List<object>();
            foreach (object item in this.TransferItems ?? this.GetSourceItems())
            {
                items.Add(item);
            }
            this.TransferCount = items.Count;
            for (int i = 0; i < items.Count && !this.IsCancelled; i++)
            {
                bool success;
                try
                {
                    success = this.TransferItem(items[i]);
                }
                catch (Exception ex)
                {
                    Loger.WriteLine(this.GetType().Name + " item failed", ex);
                    success = false;
                }
                if (success)
                {
                    this.SucceededCount++;
                }
                this.OnProgress((i + 1) * 99 / items.Count);
                SyncCompletedHandler itemCompleted = this.ItemCompleted;
                if (itemCompleted != null)
                {
                    itemCompleted(this, new SyncCompletedEventArgs(items[i], success ? SyncResult.Success : SyncResult.Failed, 0, null));
                }
            }
            return !this.IsCancelled && this.SaveDest();
        }

        /// <summary>Writes the file of a media to the new media of the destination, with what is known of it.</summary>
        protected static bool PutMedia(IFileMedia source, IFileMedia dest)
        {
            if (dest == null)
            {
                return false;
            }
            IMobileAssignable assignable = dest as IMobileAssignable;
            if (assignable != null)
            {
                assignable.Assign(source);
            }
            return dest.Put(new DeviceFileProvider(source), null, null).WaitDone();
        }

        /// <summary>The media of the list with the same file name and size, if any.</summary>
        protected static T FindSame<T>(IEnumerable<T> list, IFileMedia media) where T : IFileMedia
        {
            foreach (T item in list)
            {
                if (string.Equals(item.FileName, media.FileName, StringComparison.OrdinalIgnoreCase) && item.Size == media.Size)
                {
                    return item;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Where a folder of the source goes on the destination: at its path when that is in the
        /// destination's storage (a phone of the same kind, or a backup), else under its title.
        /// </summary>
        protected string DestFolderPath(IMediaFolder folder)
        {
            string root = this.DestDevice.StorageInfos.Card.RootPath.TrimEnd('/') + "/";
            return !string.IsNullOrEmpty(folder.Path) && (!folder.Path.StartsWith("/") || folder.Path.StartsWith(root)) ? folder.Path : folder.Title;
        }

        /// <summary>The folder each media of the folders is in.</summary>
        protected static Dictionary<object, TFolder> MapFolders<TFolder, TMedia>(IEnumerable<TFolder> folders, Func<TFolder, IEnumerable<TMedia>> items)
        {
            Dictionary<object, TFolder> map = new Dictionary<object, TFolder>();
            foreach (TFolder folder in folders)
            {
                foreach (TMedia media in items(folder))
                {
                    map[media] = folder;
                }
            }
            return map;
        }
    }
}
