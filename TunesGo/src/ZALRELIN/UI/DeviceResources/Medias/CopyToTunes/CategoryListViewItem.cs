using System.Collections.Generic;
using System.Drawing;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using TunesGo;
using ZALRELIN.Device;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    /// <summary>
    /// A row of the rebuild list: one category of songs (or the playlists), with what the scan
    /// found to copy (count and size) and, while copying, how many went over.
    /// </summary>
    public class CategoryListViewItem : GCustomListViewItem
    {
        private readonly GCustomListViewSubItem checkItem = new GCustomListViewSubItem();
        private readonly GCustomListViewSubItem titleItem = new GCustomListViewSubItem();
        private readonly GCustomListViewSubItem sizeItem = new GCustomListViewSubItem();
        private readonly GCustomListViewSubItem statusItem = new GCustomListViewSubItem();
        private GCheckBox checkBox;
        private long scanSize;
        private int totalTransferCount;
        private int transferedSucessCount;
        private bool isCopying;

        public CategoryListViewItem(MediaCategoryType category, string title)
        {
            this.Category = category;
            this.ChangedMedias = new List<MediaMatchInfo>();
            this.ChangedPlaylists = new List<PlaylistMatchInfo>();
            this.checkItem.Width = 35;
            this.titleItem.Width = 200;
            this.titleItem.Text = title;
            this.sizeItem.Width = 80;
            this.statusItem.Width = 80;
            foreach (GCustomListViewSubItem item in new[] { this.checkItem, this.titleItem, this.sizeItem, this.statusItem })
            {
                item.Font = new Font("Tahoma", 9F);
                this.GControls.Add(item);
                this.SubItems.Add(item);
            }
            this.Size = new Size(292, 32);
        }

        /// <summary>The row of the playlists.</summary>
        public CategoryListViewItem(string title)
            : this(MediaCategoryType.Unknown, title)
        {
            this.IsPlaylist = true;
        }

        public MediaCategoryType Category { get; private set; }

        public bool IsPlaylist { get; private set; }

        public List<MediaMatchInfo> ChangedMedias { get; private set; }

        public List<PlaylistMatchInfo> ChangedPlaylists { get; private set; }

        public bool HasDifferent
        {
            get { return this.ChangedMedias.Count > 0 || this.ChangedPlaylists.Count > 0; }
        }

        /// <summary>The check box of the row (a loose one until the list gives the row its own).</summary>
        public GCheckBox CheckBox
        {
            get { return this.checkBox ?? (this.checkBox = new GCheckBox()); }
        }

        public long ScanSize
        {
            get { return this.scanSize; }
            set
            {
                this.scanSize = value;
                this.sizeItem.Text = Global.GetFileSizeStr(value);
            }
        }

        public int TotalTransferCount
        {
            get { return this.totalTransferCount; }
            set
            {
                this.totalTransferCount = value;
                this.ShowStatus();
            }
        }

        public int TransferedSucessCount
        {
            get { return this.transferedSucessCount; }
            set
            {
                this.transferedSucessCount = value;
                this.SafeBeginInvoke(new System.Windows.Forms.MethodInvoker(this.ShowStatus));
            }
        }

        public int TransferedFailedCount { get; set; }

        public bool IsCopying
        {
            get { return this.isCopying; }
            set
            {
                this.isCopying = value;
                this.ShowStatus();
            }
        }

        /// <summary>The copy of the row was stopped: it shows what went over.</summary>
        public void StopExport()
        {
            this.IsCopying = false;
        }

        protected override void InitCheckBox(GCheckBox checkBox)
        {
            base.InitCheckBox(checkBox);
            this.checkBox = checkBox;
        }

        private void ShowStatus()
        {
            this.statusItem.Text = this.isCopying || this.transferedSucessCount > 0
                ? string.Format("{0}/{1}", this.transferedSucessCount, this.totalTransferCount)
                : this.totalTransferCount > 0 ? this.totalTransferCount.ToString() : ML.GetText("INF_None", "None");
        }
    }
}
