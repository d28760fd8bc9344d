using System;
using System.Collections;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.MediaCommon
{
    /// <summary>
    /// Runs export items one after another on its own thread; each fills an equal share of the
    /// progress. The iTunes library is saved once they have run; Finish is raised then, or when
    /// the task was cancelled.
    /// </summary>
    public class BatchExportTask : AsyncTask
    {
        private IList items = new ArrayList();

        public BatchExportTask(bool force, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
        }

        public event EventHandler Finish;

        /// <summary>Starts exporting the items (IExportItem).</summary>
        public void Start(IList items)
        {
            this.items = items;
            this.Start();
        }

        /// <summary>Whether the folder's disk has room for the items; tells the user when not.</summary>
        public static bool CheckExportDiskSpace(IWin32Window owner, string path, IList items)
        {
            long needSize = 0;
            foreach (IExportItem item in items)
            {
                needSize += item.NeedSize;
            }
            if (Global.IsDriveAvailable(path, needSize))
            {
                return true;
            }
            MsgBox.ShowInfo(owner, ML.GetText("INF_DiskSpace", "Available free space is not enough! Please select other disk!"));
            return false;
        }

        protected override bool OnWork(object workUserState)
        {
            for (int i = 0; i < this.items.Count && !this.IsCancelled; i++)
            {
                IExportItem item = (IExportItem)this.items[i];
                item.Excute(this);
                this.OnProgress((i + 1) * 100 / this.items.Count);
            }
            iTunesLibraryHelper.Save();
            return !this.IsCancelled;
        }

        protected override void OnCompleted(SyncCompletedEventArgs e)
        {
            base.OnCompleted(e);
            EventHandler finish = this.Finish;
            if (finish != null)
            {
                finish(this, EventArgs.Empty);
            }
        }
    }
}
