using System;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.DeviceRes.Photo
{
    /// <summary>
    /// Asks the user to confirm on the phone the deletion of Camera Roll photos; the delete task
    /// closes it (CloseEx) when the phone answers. Cancel gives up the deletion.
    /// </summary>
    public class CameraDeleteConfirmForm : BaseForm
    {
        private static CameraDeleteConfirmForm instance;
        private GLabel lblInfo;
        private GButton btnCancel;

        private CameraDeleteConfirmForm(string message)
        {
            InitializeComponent();
            Text = ML.GetText("INF_DeletePhoto", "Delete Photos");
            lblInfo.Text = string.IsNullOrEmpty(message)
                ? ML.GetText("INF_ConfirmDeleteOnDevice", "Please tap \"Delete\" on your device to confirm deleting the photos.")
                : message;
            btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
            DialogResult = DialogResult.OK;
        }

        /// <summary>Shows the dialog once; a call while it is open returns OK at once.</summary>
        public static DialogResult ShowCameraDeletingDialog(IWin32Window owner, string message)
        {
            if (instance != null && !instance.IsDisposed)
            {
                return DialogResult.OK;
            }
            using (instance = new CameraDeleteConfirmForm(message))
            {
                DialogResult result = instance.ShowDialog(owner);
                instance = null;
                return result;
            }
        }

        public static void CloseEx()
        {
            CameraDeleteConfirmForm form = instance;
            if (form != null && !form.IsDisposed)
            {
                form.DialogResult = DialogResult.OK;
                form.Close();
            }
        }

        private void InitializeComponent()
        {
            this.lblInfo = new DORLAVIO.Ctrls.GLabel();
            this.btnCancel = new DORLAVIO.Ctrls.GButton();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.Location = new System.Drawing.Point(22, 20);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(380, 44);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(327, 76);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 26);
            // 
            // CameraDeleteConfirmForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(420, 114);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.lblInfo);
            this.GControls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CameraDeleteConfirmForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
