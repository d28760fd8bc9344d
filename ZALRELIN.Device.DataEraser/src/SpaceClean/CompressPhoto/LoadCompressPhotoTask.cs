/*
 * Builds the list of camera-roll items worth compressing. It loads the photo library without
 * thumbnails as a subtask, then walks the camera folder. An item is collected if it is not a
 * time-lapse video, is at least 1,048,576 bytes, is neither hidden nor being edited, still exists
 * on the device, and has no JFIF marker in its first 16 bytes. Matches go into a new PhotoList
 * stored on the owner, their sizes are added to the owner's TotalSize, and each is announced to
 * the change handler. The task returns true even when the load fails.
 */
using System;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Common;
using System.IO;

namespace ZALRELIN.Device.DataEraser.SpaceClean.CompressPhoto
{
    internal class LoadCompressPhotoTask : AsyncTask
    {
        CompressPhotoManager owner = null;
        public LoadCompressPhotoTask(CompressPhotoManager owner, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
        }

        protected override bool OnWork(object userstate)
        {
            // The load subtask gets half of the progress; the walk over items shares what remains.
            if (base.ExecuteTask(owner.Owner.Device.PhotoManager.Load((SyncLoadKind.NotThumbnail), null, null), 0.5))
            {
                PhotoManager photomgr = owner.Owner.Device.PhotoManager;
                PhotoFolder photolib = photomgr.Folders.CameraFolder;
                if (photolib != null && photolib.Items != null && photolib.Items.Count > 0)
                {
                    // Each item adds a flat weight. For example,
                    // with 3 items and 50 remaining, the weight is 16.67 and each increment is
                    // 16.67.
                    double weight = base.RemainingProgressPercentage / (photolib.Items.Count * 1.0);
                    int i = 0;
                    // A fresh list is made only when the camera folder has items; otherwise the
                    // owner's previous Photos list is kept.
                    PhotoFolder foler = new PhotoFolder(photomgr, photomgr.CreateNewFolderId(), photomgr.CreateNewPhotoUID(), "Compress List", MediaFolderCategory.MediaTypedGroup);
                    owner.Photos = new PhotoList(foler);
                    foreach (var item in photolib.Items)
                    {
                        i++;
                        // 1,048,576 bytes is 1 MiB; smaller items and time-lapse videos are
                        // skipped, though they still advance progress.
                        if (item.Category != MediaCategoryType.TimelapseVideo && item.Size >= 1048576)
                        {

                            IIOSPhoto iosphoto = item as IIOSPhoto;
                            if ((iosphoto.PhotoState & IOSPhotoState.Hidden) != IOSPhotoState.Hidden && (iosphoto.PhotoState & IOSPhotoState.Editing) != IOSPhotoState.Editing)
                            {
                                if (owner.Owner.Device.BaseDevice.FileService.FileExists(item.Path))
                                {
                                    using (Stream file = owner.Owner.Device.BaseDevice.FileService.OpenRead(item.Path))
                                    {
                                        if (IsNeedCompress(file))
                                        {
                                            owner.Photos.Add(item);
                                            // TotalSize is only added to here, never reset.
                                            owner.TotalSize += item.Size;
                                             owner.Owner.OnChangeItemHandle(new CleanContentChangedEventArgs(null, item, CleanKind.Photos), null);
                                        }
                                    }
                                }
                            }
                        }

                        this.OnProgressIncrement(weight);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Reads up to the first 16 bytes and returns false when they contain the ASCII JFIF
        /// marker, true otherwise. A read error also returns false, so unreadable files are left
        /// out of the list.
        /// </summary>
        bool IsNeedCompress(Stream file)
        {
            bool isneed = true;
            try
            {
                byte[] srcarr = new byte[16];
                file.Read(srcarr, 0, 16);
                byte[] filter = new byte[] { 0x4A, 0x46, 0x49, 0x46 };//JFIF
                if (FindIndex(srcarr, filter) >= 0)
                {
                    isneed = false;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("IsNeedCompress failed: " + ex.Message, LogLevel.Bug);
                isneed = false;
            }

            return isneed;
        }

        /// <summary>
        /// Returns the first index in array at which array2 appears in full, or -1. The scan stops
        /// once fewer bytes remain than array2 holds: with a 16-byte array and a 4-byte pattern
        /// only starts 0 to 12 are tried, and a match at bytes 6–9 returns 6.
        /// </summary>
        int FindIndex(byte[] array, byte[] array2, int startindex = 0)
        {
            for (int i = startindex; i < array.Length; i++)
            {
                if (i + array2.Length > array.Length)
                {
                    break;
                }
                int j = 0;
                for (; j < array2.Length; j++)
                {
                    if (array[i + j] != array2[j])
                    {
                        break;
                    }
                }
                if (j == array2.Length)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
