/*
 * Modal progress dialog that loads the device's photo library and closes with OK once loading
 * completes. ShowPhotoLoad returns true only for OK. Execute starts the load task and forwards its
 * percentages to the progress bar, and the completion callback sets the result on the UI thread.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using DORLAVIO.Ctrls;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Photo
{
	public class PhotoLoadForm : ProgressForm
	{
		private IContainer components;

		public static bool ShowPhotoLoad(IWin32Window owner, IMobileDevice device)
		{
			using (var form = new PhotoLoadForm(device)) {
				return form.ShowDialog(owner) == DialogResult.OK;
			}
		}

		public PhotoLoadForm(IMobileDevice device)
			: base(device)
		{
			InitializeComponent();            
		}

		/// <summary>
		/// runningTask is the load task. ProgressChanged is attached after Load returns, so progress raised
		/// before that point is not shown.
		/// </summary>
		protected override void Execute(object state)
		{
			runningTask = device.PhotoManager.Load(OnLoadPhotos, null);
			runningTask.ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
            
		}
        public void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress arrives as a percentage, so the maximum is fixed at 100.
            UpdateProgress(e.ProgressPercentage, 100, true);
        }
   
		private void OnLoadPhotos(object sender, SyncCompletedEventArgs e)
		{
			// Only a Done status sets the OK result here; other statuses set nothing.
			if (e.Status == TaskCompletedStatus.Done) {
                // The completion callback may run off the UI thread, so DialogResult is set
                // through SafeInvoke.
                SafeInvoke(new MethodInvoker(() => {

                    DialogResult = DialogResult.OK;
                }));
			}
		}

		protected override void OnLanguageChanged(EventArgs args)
		{
			base.OnLanguageChanged(args);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// 设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// lblTitle
			// 
            this.lblTitle.Location = new System.Drawing.Point(13, 18);
            this.lblTitle.Text = "Loading Photos...";
			// 
			// PhotoLoadForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(419, 101);
			this.Name = "PhotoLoadForm";
			this.Text = "Loading";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
