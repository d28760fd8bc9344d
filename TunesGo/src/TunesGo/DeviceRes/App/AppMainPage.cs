using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.App
{
    /// <summary>
    /// The Apps page: the phone's apps with their version and size. It installs app files
    /// (.apk, or .ipa on iOS) from the PC, uninstalls the selected apps (not system ones) and
    /// exports them to a PC folder. A phone that waits for the user to authorize this PC gets
    /// SetupAuthForm before its apps are read.
    /// </summary>
    public class AppMainPage : NavigatePage
    {
        private GPanel pnlTop;
        private GButton btnInstall;
        private GButton btnUninstall;
        private GButton btnExport;
        private GButton btnRefresh;
        private GPhotoView lvApps;
        private GLabel lblStatus;
        private IAsyncTask task;

        public AppMainPage(IMobileDevice device)
            : base(device, PageType.App)
        {
            this.InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.LoadData();
        }

        /// <summary>Reads the phone's apps again and lists them; ignored while a job runs.</summary>
        public override void LoadData()
        {
            if (this.task != null && !this.task.IsCompleted)
            {
                return;
            }
            if (this.device.Connection.Status == DeviceConnectionStatus.NeedAuth)
            {
                using (SetupAuthForm form = new SetupAuthForm(this.device))
                {
                    form.ShowDialog(this);
                }
            }
            this.SetStatus(ML.GetText("INF_Loading", "Loading..."));
            this.task = this.device.AppManager.Applications.Load(SyncLoadKind.ForceLoad, this.OnJobCompleted, null);
        }

        /// <summary>Installs the app files one after the other, then lists the apps again.</summary>
        internal IAsyncTask InstallApps(string[] files)
        {
            return this.StartJob("InstallApps", t =>
            {
                bool success = true;
                foreach (string file in files)
                {
                    if (!AppUtil.IsSupportApp(Path.GetExtension(file), this.device.DeviceInfo.OSPlatform))
                    {
                        continue;
                    }
                    this.SetStatus(string.Format(ML.GetText("INF_Installing", "Installing {0}..."), Path.GetFileName(file)));
                    IAsyncTask install;
                    this.device.AppManager.Applications.Install(file, null, AppInstallMedia.Auto, true, null, null, out install);
                    success &= t.ExecuteTask(install, 1.0 / files.Length);
                }
                return success;
            });
        }

        /// <summary>Uninstalls the apps; system apps stay.</summary>
        internal IAsyncTask UninstallApps(List<IDeviceAppItem> apps)
        {
            return this.StartJob("UninstallApps", t =>
            {
                bool success = true;
                foreach (IDeviceAppItem app in apps)
                {
                    if (app.IsSystem)
                    {
                        success = false;
                        continue;
                    }
                    this.SetStatus(string.Format(ML.GetText("INF_Uninstalling", "Uninstalling {0}..."), app.DisplayName));
                    app.Delete();
                    success &= t.ExecuteTask(app.Save(), 1.0 / apps.Count);
                }
                return success;
            });
        }

        /// <summary>Copies the apps' installer files into the folder, named after the apps.</summary>
        internal IAsyncTask ExportApps(List<IDeviceAppItem> apps, string folder)
        {
            string extension = this.device.DeviceInfo.OSPlatform == MobilePlatformID.iOS ? ".ipa" : ".apk";
            return this.StartJob("ExportApps", t =>
            {
                bool success = true;
                foreach (IDeviceAppItem app in apps)
                {
                    this.SetStatus(string.Format(ML.GetText("INF_Exporting", "Exporting {0}..."), app.DisplayName));
                    string file = Path.Combine(folder, Global.ReplaceFileNameInvalidChars(app.DisplayName, '_') + extension);
                    success &= t.ExecuteTask(app.Read(file, null), 1.0 / apps.Count);
                }
                return success;
            });
        }

        private IAsyncTask StartJob(string name, AsyncTaskFunc job)
        {
            this.btnInstall.Enabled = this.btnUninstall.Enabled = this.btnExport.Enabled = false;
            AsyncTask job1 = AsyncTask.NewTask(name, t => job(t) & t.ExecuteTask(this.device.AppManager.Applications.Load(SyncLoadKind.ForceLoad, null, null)), this.OnJobCompleted, null);
            this.task = job1;
            job1.Start();
            return job1;
        }

        private void OnJobCompleted(object sender, SyncCompletedEventArgs e)
        {
            this.SafeBeginInvoke(new MethodInvoker(() =>
            {
                if (e.Result != SyncResult.Success && this.device.Connection.Status == DeviceConnectionStatus.NeedAuth)
                {
                    using (SetupAuthForm form = new SetupAuthForm(this.device))
                    {
                        form.ShowDialog(this);
                    }
                }
                this.ShowApps();
            }));
        }

        private void ShowApps()
        {
            this.lvApps.BeginUpdate();
            this.lvApps.Items.Clear();
            foreach (IDeviceAppItem app in this.device.AppManager.Applications)
            {
                GPhotoItem item = new GPhotoItem(app.DisplayName);
                item.Tag = app;
                foreach (string text in new string[] { app.DisplayName, app.Version, AppUtil.FormatSizeToStr(app.Size) })
                {
                    GCustomListViewSubItem cell = new GCustomListViewSubItem();
                    cell.Text = text;
                    item.SubItems.Add(cell);
                    item.GControls.Add(cell);
                }
                this.lvApps.Items.Add(item);
            }
            this.lvApps.EndUpdate();
            this.SetStatus(string.Format(ML.GetText("INF_SearchFileCount", "{0} items"), this.lvApps.Items.Count));
            this.lvApps_SelectedIndexChanged(null, null);
            this.btnInstall.Enabled = true;
        }

        private List<IDeviceAppItem> SelectedApps
        {
            get
            {
                List<IDeviceAppItem> apps = new List<IDeviceAppItem>();
                foreach (GPhotoItem item in this.lvApps.SelectedItems)
                {
                    apps.Add((IDeviceAppItem)item.Tag);
                }
                return apps;
            }
        }

        private void SetStatus(string text)
        {
            this.SafeBeginInvoke(new MethodInvoker(() => this.lblStatus.Text = text));
        }

        private void btnInstall_Click(object sender, EventArgs e)
        {
            bool android = this.device.DeviceInfo.OSPlatform == MobilePlatformID.Android;
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = AppUtil.GetAppFormat(this.device.DeviceInfo.OSPlatform);
                dlg.InitialDirectory = android ? AppUtil.AndroidAddAppPath : AppUtil.IOSAddAppPath;
                dlg.Multiselect = true;
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                if (android)
                {
                    AppUtil.AndroidAddAppPath = Path.GetDirectoryName(dlg.FileName);
                }
                else
                {
                    AppUtil.IOSAddAppPath = Path.GetDirectoryName(dlg.FileName);
                }
                this.InstallApps(dlg.FileNames);
            }
        }

        private void btnUninstall_Click(object sender, EventArgs e)
        {
            List<IDeviceAppItem> apps = this.SelectedApps;
            if (apps.Count > 0 && MsgBox.ShowQuestion(ML.GetText("INF_UninstallApps", "Are you sure to uninstall the selected apps?")) == DialogResult.Yes)
            {
                this.UninstallApps(apps);
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            bool android = this.device.DeviceInfo.OSPlatform == MobilePlatformID.Android;
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.SelectedPath = android ? AppUtil.ExrpotAndroidAppPath : AppUtil.ExportIOSAppPath;
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                if (android)
                {
                    AppUtil.ExrpotAndroidAppPath = dlg.SelectedPath;
                }
                else
                {
                    AppUtil.ExportIOSAppPath = dlg.SelectedPath;
                }
                List<IDeviceAppItem> apps = AppUtil.CheckFilesOnPC(this, dlg.SelectedPath, this.SelectedApps);
                if (apps.Count > 0)
                {
                    this.ExportApps(apps, dlg.SelectedPath);
                }
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            this.LoadData();
        }

        private void lvApps_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnUninstall.Enabled = this.btnExport.Enabled = this.lvApps.SelectedItems.Count > 0 && (this.task == null || this.task.IsCompleted);
        }

        private void InitializeComponent()
        {
            this.pnlTop = new GPanel();
            this.btnInstall = new GButton();
            this.btnUninstall = new GButton();
            this.btnExport = new GButton();
            this.btnRefresh = new GButton();
            this.lvApps = new GPhotoView();
            this.lblStatus = new GLabel();
            this.SuspendLayout();
            GButton[] buttons = { this.btnInstall, this.btnUninstall, this.btnExport, this.btnRefresh };
            string[] texts = { ML.GetText("INF_Install", "Install"), ML.GetText("INF_UnInstall", "Uninstall"), ML.GetText("INF_Export", "Export"), ML.GetText("INF_Refresh", "Refresh") };
            string[] glyphs = { "btnAddIcon", "BtnDeleteIcon", "BtnExportIcon", "BtnRefreshIcon" };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].BackgroundSkin = "ToolBtnFrom";
                buttons[i].GlyphSkin = glyphs[i];
                buttons[i].Font = new Font("Tahoma", 10.5F);
                buttons[i].Text = texts[i];
                buttons[i].Location = new Point(3 + i * 100, 10);
                buttons[i].Size = new Size(96, 26);
                this.pnlTop.GControls.Add(buttons[i]);
            }
            this.btnInstall.Click += this.btnInstall_Click;
            this.btnUninstall.Click += this.btnUninstall_Click;
            this.btnExport.Click += this.btnExport_Click;
            this.btnRefresh.Click += this.btnRefresh_Click;
            this.btnUninstall.Enabled = this.btnExport.Enabled = false;
            this.pnlTop.Dock = DockStyle.Top;
            this.pnlTop.Height = 45;
            this.pnlTop.BackColor = Color.White;
            this.lvApps.Dock = DockStyle.Fill;
            this.lvApps.View = View.Details;
            this.lvApps.HeaderStyle = ColumnHeaderStyle.Clickable;
            this.lvApps.SelectionMode = SelectionMode.MultiExtended;
            this.lvApps.FixedItemSize = 30;
            this.lvApps.ShowZebras = true;
            this.lvApps.Columns.Add(new GHeader.GHeaderItem { Text = ML.GetText("INF_Name", "Name"), Width = 400 });
            this.lvApps.Columns.Add(new GHeader.GHeaderItem { Text = ML.GetText("INF_Version", "Version"), Width = 150 });
            this.lvApps.Columns.Add(new GHeader.GHeaderItem { Text = ML.GetText("INF_Size", "Size"), Width = 150 });
            this.lvApps.SelectedIndexChanged += this.lvApps_SelectedIndexChanged;
            this.lblStatus.Dock = DockStyle.Bottom;
            this.lblStatus.Height = 30;
            this.GControls.Add(this.lvApps);
            this.GControls.Add(this.pnlTop);
            this.GControls.Add(this.lblStatus);
            this.BackColor = Color.White;
            this.Name = "AppMainPage";
            this.Size = new Size(1131, 662);
            this.ResumeLayout(false);
        }
    }
}
