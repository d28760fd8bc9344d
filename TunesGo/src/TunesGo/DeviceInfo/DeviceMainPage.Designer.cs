using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TunesGo.DeviceInfo
{
    partial class DeviceMainPage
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
            this.devicePages = new DORLAVIO.Ctrls.GPageControl();
            ((System.ComponentModel.ISupportInitialize)(this.devicePages)).BeginInit();
            this.SuspendLayout();
            // 
            // devicePages
            // 
            this.devicePages.Location = new System.Drawing.Point(0, 0);
            this.devicePages.Name = "devicePages";
            this.devicePages.Size = new System.Drawing.Size(984, 579);
            this.devicePages.TabStop = false;
            this.devicePages.PageChanged += new System.EventHandler(this.devicePages_PageChanged);
            // 
            // DeviceMainPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.devicePages);
            this.Name = "DeviceMainPage";
            this.Size = new System.Drawing.Size(984, 579);
            ((System.ComponentModel.ISupportInitialize)(this.devicePages)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DORLAVIO.Ctrls.GPageControl devicePages;
    }
}
