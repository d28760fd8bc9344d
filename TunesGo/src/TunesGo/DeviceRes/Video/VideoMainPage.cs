using System;
using System.Diagnostics;
using System.Windows.Forms;
using ZALRELIN.Device;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.DeviceRes.Video
{
    /// <summary>
    /// The Videos page: a node for each kind of video the device keeps, each showing its
    /// VideoPage. Apple devices keep their videos in MediaManager by category, others in the
    /// folders of VideoManager.
    /// </summary>
    public class VideoMainPage : ResMainPage
    {
        // The categories Apple devices list, in tree order.
        private static readonly MediaCategoryType[] AppleCategories = { MediaCategoryType.Movie, MediaCategoryType.HomeVideo, MediaCategoryType.TVShow, MediaCategoryType.MusicVideo };

        private MediaCategoryType selectedCategory = MediaCategoryType.Video;

        public VideoMainPage(IMobileDevice device, MainPage mainPage)
            : base(device, PageType.Video)
        {
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Name = "VideoMainPage";
        }

        /// <summary>Whether the videos are in the media library (an iOS device without a video manager).</summary>
        public bool IsApplePlatform
        {
            get { return device != null && device.DeviceInfo.OSPlatform == MobilePlatformID.iOS && device.VideoManager == null && device.MediaManager != null; }
        }

        public override void LoadData()
        {
            base.LoadData();
            LoadMediaData();
        }

        public void LoadMediaData(bool isRefresh = false)
        {
            if (device == null)
                return;

            ShowShadowWindow(true, "");
            IMobileReadSync manager = IsApplePlatform ? (IMobileReadSync)device.MediaManager : device.VideoManager;
            task = manager.Load(isRefresh ? SyncLoadKind.Full : SyncLoadKind.AutoLoad, OnLoadVideos, null);
            task.ProgressChanged += task_ProgressChanged;
        }

        private void OnLoadVideos(object sender, SyncCompletedEventArgs e)
        {
            if (e.Status == TaskCompletedStatus.OK)
            {
                SafeBeginInvoke(new MethodInvoker(BuildTree));
            }
            else
            {
                Trace.WriteLine("<TG_Video> load video failed...");
                SafeBeginInvoke(new MethodInvoker(() => ShowShadowWindow(false, "")));
            }
        }

        private void BuildTree()
        {
            ShowShadowWindow(false, "");
            tvRes.BeginUpdate();
            try
            {
                tvRes.Nodes.Clear();
                resPages.Pages.Clear();
                if (IsApplePlatform)
                {
                    foreach (MediaCategoryType category in AppleCategories)
                    {
                        tvRes.Nodes.Add(new VideoResNode(this, GetCategoryTitle(category), "imgSmallVideoIcon", category));
                    }
                }
                else
                {
                    tvRes.Nodes.Add(new VideoResNode(this, GetCategoryTitle(MediaCategoryType.Video), "imgSmallVideoIcon", MediaCategoryType.Video));
                }
            }
            finally
            {
                tvRes.EndUpdate();
            }
            GCustomTreeNode selected = tvRes.Nodes.Count > 0 ? tvRes.Nodes[0] : null;
            foreach (GCustomTreeNode node in tvRes.Nodes)
            {
                if ((node as VideoResNode).MediaCategoryType == selectedCategory)
                {
                    selected = node;
                }
            }
            tvRes.SelectedNode = selected;
        }

        private static string GetCategoryTitle(MediaCategoryType category)
        {
            switch (category)
            {
                case MediaCategoryType.Movie:
                    return ML.GetText("INF_Movies", "Movies");
                case MediaCategoryType.HomeVideo:
                    return ML.GetText("INF_HomeVideos", "Home Videos");
                case MediaCategoryType.TVShow:
                    return ML.GetText("INF_TVShows", "TV Shows");
                case MediaCategoryType.MusicVideo:
                    return ML.GetText("INF_MusicVideos", "Music Videos");
                default:
                    return ML.GetText("INF_Videos", "Videos");
            }
        }

        protected override void tvRes_SelectedNodeChanged(object sender, EventArgs e)
        {
            // The page lists this page's device from its first showing on.
            IResNode resNode = tvRes.SelectedNode as IResNode;
            if (resNode != null)
            {
                resNode.ResPage.Device = device;
            }
            base.tvRes_SelectedNodeChanged(sender, e);
            VideoResNode node = selectedNode as VideoResNode;
            if (node != null)
            {
                // Kept so that a reload selects the same node again.
                selectedCategory = node.MediaCategoryType;
            }
        }
    }
}
