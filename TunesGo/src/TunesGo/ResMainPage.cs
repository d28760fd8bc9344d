using System;
using System.ComponentModel;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using TunesGo.Controls;
using TunesGo.DeviceRes;
using ZALRELIN.Device;

namespace TunesGo
{
    /// <summary>
    /// A resource page: a tree of categories on the left (tvRes), and on the right (resPages) the
    /// page of the selected node.
    /// </summary>
    public class ResMainPage : NavigatePage
    {
        protected GCustomTreeView tvRes;
        protected GPageControl resPages;
        protected GCustomTreeNode selectedNode;
        /// <summary>The load the shadow window shows the progress of.</summary>
        protected IAsyncTask task;
        private LoadingControl loadingMask;

        public ResMainPage(IMobileDevice device, PageType pageType) : base(device, pageType)
        {
            tvRes = new GCustomTreeView();
            resPages = new GPageControl();
            SuspendLayout();
            tvRes.Dock = DockStyle.Left;
            tvRes.Width = Global.Scale(200);
            tvRes.Name = "tvRes";
            tvRes.SelectedNodeChanged += tvRes_SelectedNodeChanged;
            resPages.Dock = DockStyle.Fill;
            resPages.Name = "resPages";
            GControls.Add(resPages);
            GControls.Add(tvRes);
            ResumeLayout(false);
        }

        /// <summary>Shows the page of the newly selected node.</summary>
        protected virtual void tvRes_SelectedNodeChanged(object sender, EventArgs e)
        {
            selectedNode = tvRes.SelectedNode;
            IResNode node = selectedNode as IResNode;
            GControl page = node == null ? null : node.ResPage as GControl;
            if (page == null)
                return;
            if (!resPages.Pages.Contains(page))
                resPages.Pages.Add(page);
            resPages.ActivePage = page;
        }

        /// <summary>Covers the page with the loading mask while its data loads.</summary>
        public void ShowShadowWindow(bool visible, string showText)
        {
            if (Disposing || IsDisposed)
                return;
            if (visible)
            {
                if (loadingMask == null)
                {
                    loadingMask = new LoadingControl();
                    loadingMask.Device = device;
                    loadingMask.Parent = this;
                    loadingMask.SetBounds(0, 0, Width, Height);
                }
                loadingMask.ProgressPercentage = 0;
                if (!string.IsNullOrEmpty(showText))
                    loadingMask.SavelabLoadingText = showText;
                loadingMask.SetProgressBarSkin();
                loadingMask.Show();
                loadingMask.BringToFront();
            }
            else if (loadingMask != null)
            {
                loadingMask.Hide();
            }
        }

        /// <summary>A new step of the load starts its own progress.</summary>
        public void task_StepChanged(object sender, IAsyncTaskStepEventArgs e)
        {
            task_ProgressChanged(sender, new ProgressChangedEventArgs(0, null));
        }

        public void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                if (loadingMask != null)
                    loadingMask.ProgressPercentage = e.ProgressPercentage;
            }));
        }
    }
}
