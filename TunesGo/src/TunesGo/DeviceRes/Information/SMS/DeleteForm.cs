using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Information.SMS
{
    /// <summary>
    /// Deletes messages and whole threads from the phone while showing the progress; it closes
    /// itself with OK when all went well. Deleted threads leave their list and the page's caches.
    /// </summary>
    public class DeleteForm : ProgressForm
    {
        private List<ISmsItem> smsItems;
        private List<SMSThreadListItem> threadItems = new List<SMSThreadListItem>();
        private List<SMSThreadListItem> allThreadsItems;
        private List<SMSThreadListItem> unReadThreadsItems;

        public DeleteForm(IMobileDevice device, List<ISmsItem> smsItems, IList threadItems, string title, List<SMSThreadListItem> allThreadsItems, List<SMSThreadListItem> unReadThreadsItems)
            : base(device)
        {
            this.smsItems = smsItems ?? new List<ISmsItem>();
            foreach (SMSThreadListItem item in threadItems)
            {
                this.threadItems.Add(item);
            }
            this.allThreadsItems = allThreadsItems;
            this.unReadThreadsItems = unReadThreadsItems;
            this.lblTitle.Text = title;
            this.Text = title;
        }

        protected override void Execute(object state)
        {
            AsyncTask task = AsyncTask.NewTask("DeleteSms", this.Delete, this.OnDeleted, null);
            task.ProgressChanged += this.task_ProgressChanged;
            this.runningTask = task;
            task.Start();
        }

        private bool Delete(AsyncTask task)
        {
            int total = this.smsItems.Count + this.threadItems.Count;
            int done = 0;
            bool success = true;
            foreach (ISmsItem item in this.smsItems)
            {
                if (task.IsCancelled)
                {
                    return false;
                }
                item.Delete();
                success &= item.Save().WaitDone();
                task.OnProgress(++done * 100 / total);
            }
            foreach (SMSThreadListItem item in this.threadItems)
            {
                if (task.IsCancelled)
                {
                    return false;
                }
                item.Thread.Delete();
                if (item.Thread.Save().WaitDone())
                {
                    this.SafeInvoke(new MethodInvoker(() => this.RemoveThread(item)));
                }
                else
                {
                    success = false;
                }
                task.OnProgress(++done * 100 / total);
            }
            return success;
        }

        private void RemoveThread(SMSThreadListItem item)
        {
            if (item.Owner != null)
            {
                item.Owner.Items.Remove(item);
            }
            if (this.allThreadsItems != null)
            {
                this.allThreadsItems.RemoveAll(p => p.Thread == item.Thread);
            }
            if (this.unReadThreadsItems != null)
            {
                this.unReadThreadsItems.RemoveAll(p => p.Thread == item.Thread);
            }
        }

        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.SafeBeginInvoke(new MethodInvoker(() => this.UpdateProgress(e.ProgressPercentage, 100, true)));
        }

        private void OnDeleted(object sender, SyncCompletedEventArgs e)
        {
            this.SafeBeginInvoke(new MethodInvoker(() =>
            {
                this.quitAskCancel = false;
                this.DialogResult = e.Result == SyncResult.Success ? DialogResult.OK : DialogResult.Cancel;
                this.Close();
            }));
        }
    }
}
