/*
 * Backs a device media page made of a toolbar, an item view that switches between icon and list
 * layouts, a status line, and overlay masks placed on the owning main page. Construction runs the
 * designer layout, stores the resource node and then calls the overridable InitMenuItem. OnLoad
 * docks the page, lines the toolbar buttons up and calls the overridable LoadData. Transfers are
 * reported through a TransferProgressControl that is built on first use:
 * ShowTransferProgressWindow(true) shows it, transferingMask_AsscionTask attaches a task, and the
 * progress and content handlers update it through SafeInvoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WaitingControl = TunesGo.Controls.LoadingControl;

using DORLAVIO;
using DORLAVIO.Ctrls;
using DORLAVIO.Forms;
using DORLAVIO.Localization;
using ZALRELIN.Common;
using ZALRELIN.Device;

using System.Threading.Tasks;

namespace TunesGo.DeviceRes
{
    public partial class MediaPage : BasePage, IResPage
    {
        public MediaPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the designer controls exist before the
        /// overridable InitMenuItem runs.
        /// </summary>
        public MediaPage(IResNode node)
            : this()
        {
            this.resNode = node;
            InitMenuItem();
        }

        /// <summary>
        /// owner is set only after InitMenuItem has run, so an override of InitMenuItem still sees
        /// owner as null.
        /// </summary>
        public MediaPage(IResNode node, ResMainPage owner)
            : this(node)
        {
            this.owner = owner;
        }

        public virtual void LoadData()
        {
            // A page keeps the phone its main page gave it; only a page without one takes the current phone.
            if (device == null)
            {
                device = MainForm.CurrentDevice;
            }
        }

        /// <summary>
        /// Empty hook, called once from the node constructor; the parameterless constructor never
        /// calls it.
        /// </summary>
        protected virtual void InitMenuItem()
        {

        }

        /// <summary>
        /// Fires the<see cref="E:System.Windows.Forms.Control.Load" /> event.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad raises Load, so MediaPage_Load adjusts the buttons before
            // buttonLocationAdjuct lines them up below.
            base.OnLoad(e);

            // Inside the designer the page is not stretched to fill its host.
            if (!this.DesignMode)
            {
                this.Dock = DockStyle.Fill;
            }

            buttonLocationAdjuct();

            LoadData();
            imgiPodLoading.Visible = false;
        }

        /// <summary>
        /// Chains the four command buttons edge to edge from the left, each starting at the
        /// previous one's Right; with Add 38 wide, Export moves to 38 instead of the designer's 87.
        /// </summary>
        private void buttonLocationAdjuct()
        {
            btnAdd.Left = 0;
            btnExport.Left = btnAdd.Right;
            btnDelete.Left = btnExport.Right;
            btnRefresh.Left = btnDelete.Right;
        }

        /// <summary>
        /// True only for a non-null device with device info whose OS version is at least 4.4; 4.3
        /// gives false and 4.4.2 gives true.
        /// </summary>
        protected bool KitKatOrLaterOS(IMobileDevice device)
        {
            return device != null && device.DeviceInfo != null && device.DeviceInfo.OSVersionCode >= new Version("4.4");
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Converts the button's bottom-left corner to screen coordinates so the menu opens
            // just below it.
            Point point = this.PointToScreen(new Point(btnAdd.Left, btnAdd.Top + btnAdd.Height));
            this.mnuAdd.Show(point);
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            Point point = this.PointToScreen(new Point(btnExport.Left, btnAdd.Top + btnExport.Height));
            this.mnuExport.Show(point);
        }

        protected virtual void btnDetailsView_Click(object sender, EventArgs e)
        {
            pvMedia.View = View.Details;
            pvMedia.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            // List rows get a fixed height of 49; switching to icon view does not change
            // FixedItemSize.
            pvMedia.FixedItemSize = 49;
        }

        protected virtual void btnIconView_Click(object sender, EventArgs e)
        {
            // Icon view hides the column header completely.
            this.pvMedia.View = View.LargeIcon;
            pvMedia.HeaderStyle = ColumnHeaderStyle.None;
        }
        public void ShowTransferProgressWindow(bool create = false, bool hideButtons = false)
        {
            Loger.WriteLine(String.Format("ShowTransferProgressWindow {0}, {1}, {2}",this.Disposing, this.IsDisposed, create), LogLevel.Warn);

            // A page that is disposing or disposed returns here, so no mask is created on or
            // parented to the owner after disposal.
            if (this.Disposing || this.IsDisposed)
            {
                return;
            }

            if (create)
            {
                // The mask is built once and then reused; later calls only reset it to 0% and
                // bring it forward, so hideButtons counts only on the first creation.
                if (transferingMask == null)
                {
                    if (owner == null)
                    {
                        // The page must then sit two levels under a ResMainPage, because owner
                        // supplies the mask's parent and size.
                        owner = this.Parent.Parent as ResMainPage;
                    }

                    transferingMask = new Controls.TransferProgressControl(hideButtons);
                    transferingMask.CancelEventHandler += transferingMask_CancelEventHandler;
                    transferingMask.Parent = owner;
                    // The mask covers the whole owner page, sized to the owner's dimensions at the
                    // moment of creation.
                    transferingMask.SetBounds(0, 0, owner.Width, owner.Height);
                }

                transferingMask.InitUI();
                transferingMask.ProgressPercentage = 0;
                transferingMask.Show();
                transferingMask.BringToFront();
            }
            else
            {
                if (transferingMask != null)
                {
                    // Hiding keeps the mask so the next create call can reuse it.
                    transferingMask.Hide();
                    Loger.WriteLine("transferingMask.Hide()", LogLevel.Warn);
                }
            }
        }

        /// <summary>
        /// Moves the loading image onto the owner and stretches it over the owner, using the same
        /// owner fallback as ShowTransferProgressWindow.
        /// </summary>
        protected void ShowiPodLoadingControl(bool isShow)
        {
            if (this.Disposing || this.IsDisposed)
            {
                return;
            }
            if (isShow)
            {
                if (owner == null)
                {
                    owner = this.Parent.Parent as ResMainPage;
                }
                imgiPodLoading.Parent = owner;
                imgiPodLoading.SetBounds(0, 0, owner.Width, owner.Height);
                imgiPodLoading.Show();
                imgiPodLoading.BringToFront();
            }
            else
            {
                imgiPodLoading.Hide();
            }
        }

        void transferingMask_CancelEventHandler(object sender, EventArgs e)
        {
            // Only a mask that reports IsCanceled is hidden; other cancel events leave it showing.
            if (transferingMask.IsCanceled)
            {

                this.ShowTransferProgressWindow(false, false);
                
            }
        }

        public void transferingMask_TransferProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Sends sender and args through SafeInvoke to OnTransferProgressChanged, which does
            // the actual mask update.
            SafeInvoke(new ProgressChangedEventHandler(OnTransferProgressChanged), new object[] { sender, e });
        }

        private void OnTransferProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress that arrives before any mask exists is dropped.
            if (transferingMask != null)
            { 
                transferingMask.ProgressPercentage = e.ProgressPercentage;
            }
        }

        public void transferingMask_TransferContentChanged(string content)
        {
            SafeInvoke(new MethodInvoker(() =>
                {
                    if (transferingMask != null)
                    {
                        transferingMask.ProgressInfo = content;
                    }
                }
            ));
        }

        public void transferingMask_AsscionTask(IAsyncTask task, bool canStop = false, int maxProgress = 100)
        {
            // Mask settings apply only when the mask already exists, so
            // ShowTransferProgressWindow(true) must come first; the task is started either way.
            if (transferingMask != null)
            {
                transferingMask.Task = task;
                transferingMask.NeedVirtualProgress = canStop;
                transferingMask.ProgressMaximum = maxProgress;
            }
            // A task handed over unstarted runs once the caller has hooked up its events.
            BaseAsyncTask unstarted = task as BaseAsyncTask;
            if (unstarted != null && !unstarted.IsStarted)
            {
                SafeBeginInvoke(new MethodInvoker(() => unstarted.Start()));
            }
        }

        private void MediaPage_Load(object sender, EventArgs e)
        {
            int btnHeight = 48;
            // All four command buttons are adjusted here in the same way before OnLoad chains
            // their positions.
            Global.AdjustPositionAndWidth(btnAdd, HorizontalAlignment.Left, btnHeight, false);
            Global.AdjustPositionAndWidth(btnExport, HorizontalAlignment.Left, btnHeight, false);
            Global.AdjustPositionAndWidth(btnDelete, HorizontalAlignment.Left, btnHeight, false);
            Global.AdjustPositionAndWidth(btnRefresh, HorizontalAlignment.Left, btnHeight, false);
        }

        private void pvMedia_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Ctrl+A, or the Apps key pressed with no modifiers, selects every item.
            if ((e.KeyCode == Keys.A && e.Control) ||
                (e.KeyCode == Keys.Apps && e.KeyData == Keys.Apps))
            {
                pvMedia.SelectAll();
            }
            // Delete and F5 go through PerformClick, so whatever Click handler is attached runs,
            // and a disabled button blocks the shortcut.
            if (e.KeyCode == Keys.Delete && btnDelete.Enabled)
            {
                btnDelete.PerformClick();
            }
            if (e.KeyCode == Keys.F5 && btnRefresh.Enabled)
            {
                btnRefresh.PerformClick();
            }
        }

        private void pvMedia_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While items are selected the status reads selected over total, so 3 of 20 gives
            // "Selected Items: 3 / 20"; otherwise it shows only the total.
            if (this.pvMedia.SelectedItems.Count != 0)
            {
                this.lblStatus.Text = string.Format(ML.GetText("INF_MediaStatusInfo", "Selected Items: {0} / {1}"), pvMedia.SelectedItems.Count, pvMedia.Items.Count);
            }
            else
            {
                this.lblStatus.Text = string.Format(ML.GetText("INF_MediaStatusInfoEx", "items count: {0}"), pvMedia.Items.Count);
            }
        }

        private void pnlTop_DragEnter(object sender, DragEventArgs e)
        {
            // Setting no effect refuses any drag over the toolbar and status areas that route
            // here.
            e.Effect = DragDropEffects.None;
        }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            // Each caption is re-read from ML by key on every language change, which replaces
            // short designer texts such as "Exp" and "Del".
            this.btnAdd.Text = DORLAVIO.Localization.ML.GetText("INF_Add", "Add");
            this.btnExport.Text = DORLAVIO.Localization.ML.GetText("INF_Export", "Export");
            this.btnDelete.Text = DORLAVIO.Localization.ML.GetText("INF_Delete", "Delete");
            this.btnRefresh.Text = DORLAVIO.Localization.ML.GetText("INF_Refresh", "Refresh");
            this.btnIconView.ToolTip = DORLAVIO.Localization.ML.GetText("INF_AlbumView", "Album view");
            this.btnDetailsView.ToolTip = DORLAVIO.Localization.ML.GetText("INF_ListView", "List view");
            this.searchBar.PlaceHolderText = DORLAVIO.Localization.ML.GetText("INF_Search", "Search");
        }

        private void emptyControl_Click(object sender, EventArgs e)
        {
            // Returns focus to the view so that its key shortcuts in pvMedia_PreviewKeyDown work
            // again.
            this.pvMedia.Focus();
        }
    }
}
