/*
 * Represents one folder of videos under VideoManager. It holds the folder record's id, a VideoList
 * of its videos, and the storage medium worked out from its path. Accepting changes on the folder
 * also accepts them on its video list. VideoList copies the medium into each video it creates.
 */
using ZALRELIN.Device.Base;
using System.Drawing;
using System.Xml.Serialization;

namespace ZALRELIN.Device.Quavilor
{
    internal class VideoFolder : MediaFolder<VideoFolderRecord>, IVideoFolder
    {
        private VideoManager owner;
        private VideoList list;
        private StoreMedium storeMedium;

        public VideoFolder(VideoManager owner, long id, string path, MediaFolderCategory category)
            : base(path, category)
        {
            this.owner = owner;
            list = new VideoList(this);
            Record.Id = id;
            // Computed once from the path at construction and not refreshed if the path changes.
            storeMedium = Util.GetStoreMedium(owner.Device.StorageInfos, Path);
        }

        /// <summary>
        /// Accepts changes on the folder and then on its list, so both settle together.
        /// </summary>
        public override void AcceptChanges()
        {
            base.AcceptChanges();
            list.AcceptChanges();
        }

        public VideoManager Owner
        {
            get
            {
                return owner;
            }
        }


        protected override FileManager FileManager
        {
            get { return this.owner.Device.FileManager; }
        }

        IVideoList IVideoFolder.Items
        {
            get
            {
                return list;
            }
        }

        public VideoList Items
        {
            get
            {
                return list;
            }
        }

        public object Id
        {
            get
            {
                return this.Record.Id;
            }
        }

        internal StoreMedium StoreMedium
        {
            get
            {
                return this.storeMedium;
            }
        }

        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return new DummyAsyncTask(false, completed, userState);
        }
    }
}
