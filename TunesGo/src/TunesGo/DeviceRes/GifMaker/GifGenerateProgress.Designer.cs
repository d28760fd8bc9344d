using DORLAVIO.Localization;
using DORLAVIO.Ctrls;
namespace TunesGo.DeviceRes.GifMaker
{
    partial class GifGenerateProgress
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private GProgressBar ProgressBar;
        private GLabel lblTips;


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ProgressBar = new DORLAVIO.Ctrls.GProgressBar();
            this.lblTips = new DORLAVIO.Ctrls.GLabel();
            this.pnl = new DORLAVIO.Ctrls.GPanel();
            this.btnCancel = new DORLAVIO.Ctrls.GButton();
            this.pnl.SuspendLayout();
            this.SuspendLayout();
            // 
            // ProgressBar
            // 
            this.ProgressBar.Location = new System.Drawing.Point(64, 89);
            this.ProgressBar.Name = "ProgressBar";
            this.ProgressBar.ShowPercent = false;
            this.ProgressBar.Size = new System.Drawing.Size(283, 13);
            this.ProgressBar.TabStop = false;
            // 
            // lblTips
            // 
            this.lblTips.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblTips.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(158)))), ((int)(((byte)(158)))));
            this.lblTips.Location = new System.Drawing.Point(25, 39);
            this.lblTips.Name = "lblTips";
            this.lblTips.Size = new System.Drawing.Size(354, 44);
            this.lblTips.Text = "Make GIF: %s";
            this.lblTips.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnl
            // 
            this.pnl.BackgroundSkin = "GifProgressBackground";
            this.pnl.GControls.Add(this.lblTips);
            this.pnl.GControls.Add(this.ProgressBar);
            this.pnl.GControls.Add(this.btnCancel);
            this.pnl.Location = new System.Drawing.Point(161, 134);
            this.pnl.Name = "pnl";
            this.pnl.Size = new System.Drawing.Size(407, 158);
            // 
            // btnCancel
            // 
            this.btnCancel.BackgroundSkin = "GIFCancelTaskButton";
            this.btnCancel.Location = new System.Drawing.Point(375, 14);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(13, 12);
            this.btnCancel.Visible = false;
            // 
            // GifGenerateProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.pnl);
            this.Name = "GifGenerateProgress";
            this.Size = new System.Drawing.Size(722, 450);
            this.Resize += new System.EventHandler(this.GifGenerateProgress_Resize);
            this.pnl.ResumeLayout(false);
            this.pnl.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private GPanel pnl;
        public GButton btnCancel;
    }
}
