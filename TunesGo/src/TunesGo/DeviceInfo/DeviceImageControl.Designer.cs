using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TunesGo.DeviceInfo
{
    partial class DeviceImageControl
    {
        private IContainer components = null;

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.imgPhone = new DORLAVIO.Ctrls.GImage();
            this.imgScreen = new DORLAVIO.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgScreen)).BeginInit();
            this.SuspendLayout();
            // 
            // imgPhone
            // 
            this.imgPhone.ErrorImage = null;
            this.imgPhone.InitialImage = null;
            this.imgPhone.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            this.imgPhone.Location = new System.Drawing.Point(0, 0);
            this.imgPhone.Name = "imgPhone";
            this.imgPhone.Size = new System.Drawing.Size(225, 330);
            this.imgPhone.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.imgPhone.TabIndex = 1;
            // 
            // imgScreen
            // 
            this.imgScreen.ErrorImage = null;
            this.imgScreen.InitialImage = null;
            this.imgScreen.Location = new System.Drawing.Point(39, 0);
            this.imgScreen.Name = "imgScreen";
            this.imgScreen.Size = new System.Drawing.Size(151, 294);
            this.imgScreen.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgScreen.TabIndex = 2;
            this.imgScreen.Paint += new DORLAVIO.Forms.SkinPaintEventHandler(this.imgScreen_Paint);
            // 
            // DeviceImageControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoSize = true;
            this.GControls.Add(this.imgPhone);
            this.GControls.Add(this.imgScreen);
            this.Name = "DeviceImageControl";
            this.Size = new System.Drawing.Size(228, 333);
            ((System.ComponentModel.ISupportInitialize)(this.imgPhone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgScreen)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DORLAVIO.Ctrls.GImage imgPhone;
        private DORLAVIO.Ctrls.GImage imgScreen;
    }
}
