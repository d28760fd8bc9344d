using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.ToolBox.Repair
{
    /// <summary>
    /// Repairs the media library of an iPhone or iPod that cannot be read: reads the library again
    /// and writes it back whole, then tells how it went.
    /// </summary>
    public class RepairForm : ProgressForm
    {
        public RepairForm(IMobileDevice device)
            : base(device)
        {
            this.Text = ML.GetText("INF_FixiOSiPadTitle", "Fix iOS/iPod");
            this.lblTitle.Text = string.Format(ML.GetText("INF_Repairing", "Repairing {0}..."), device.DeviceInfo.DisplayName);
        }

        public static void ShowRepair(IWin32Window owner, IMobileDevice device)
        {
            if (device == null)
            {
                return;
            }
            using (RepairForm form = new RepairForm(device))
            {
                form.ShowDialog(owner);
            }
        }

        /// <summary>The repair: the library is loaded and saved again.</summary>
        public static IAsyncTask Repair(IMobileDevice device, SyncCompletedHandler completed)
        {
            AsyncTask task = new AsyncTask((t, state) => device.MediaManager != null && t.ExecuteTask(device.MediaManager.Load(null, null), 0.5) && t.ExecuteTask(device.MediaManager.Save(null, null), 0.5), null, completed, null);
            task.Start();
            return task;
        }

        protected override void Execute(object state)
        {
            this.runningTask = Repair(this.device, this.OnRepaired);
            this.runningTask.ProgressChanged += (sender, e) => this.SafeBeginInvoke(new MethodInvoker(() => this.UpdateProgress(e.ProgressPercentage, 100, true)));
        }

        private void OnRepaired(object sender, SyncCompletedEventArgs e)
        {
            this.SafeBeginInvoke(new MethodInvoker(() =>
            {
                this.quitAskCancel = false;
                if (e.Result == SyncResult.Success)
                {
                    MsgBox.ShowInfo(this, ML.GetText("INF_RepairSuccess", "Your device has been repaired."));
                }
                else if (e.Result != SyncResult.Cancelled)
                {
                    MsgBox.ShowError(this, ML.GetText("INF_RepairFailed", "Failed to repair your device."));
                }
                this.Close();
            }));
        }
    }
}
