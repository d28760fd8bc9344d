/*
 * Manages temporary-file cleanup around one CleanFileList shared by LoadTempFileTask and
 * DeletedTempFileTask. Load clears that list and starts the load task; Clean starts the delete
 * task on the same list, and both return the started task. Unlike LogsManager, it passes itself
 * rather than the SpaceCleanManager to the tasks and exposes that manager through Owner. TotalSize
 * comes from the list.
 */
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.DataEraser.SpaceClean.JunkCache
{
    internal class TempFileManager : ITemporaryFilesManager, ISpaceCleanSync
    {
        CleanFileList fileList = null;
        SpaceCleanManager owner = null;

        public TempFileManager(SpaceCleanManager owner)
        {
            this.owner = owner;
            fileList = new CleanFileList(owner);
        }

        public IAsyncTask Load(CleanKind kind, SyncCompletedHandler completed, object userstate)
        {
            TempFiles.Clear();

            LoadTempFileTask task = new LoadTempFileTask(this, fileList, completed, userstate);
            task.Start();

            return task;
        }

        public IAsyncTask Clean(CleanKind kind, SyncCompletedHandler completed, object userstate)
        {
            DeletedTempFileTask task = new DeletedTempFileTask(this, fileList, completed, userstate);
            task.Start();

            return task;
        }

        public ICleanFileList TempFiles
        {
            get { return fileList; }
        }

        public long TotalSize
        {
            get { return fileList.TotalSize; }
        }

        public SpaceCleanManager Owner
        {
            get { return owner; }
        }
    }
}
