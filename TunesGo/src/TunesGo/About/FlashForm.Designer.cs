namespace TunesGo.About {
    partial class FlashForm {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.tmrAnim = new System.Windows.Forms.Timer(this.components);
            this.labCopyright = new DORLAVIO.Ctrls.GLabel();
            this.SuspendLayout();
            // 
            // tmrAnim
            // 
            this.tmrAnim.Interval = 40;
            this.tmrAnim.Tick += new System.EventHandler(this.AnimateTimer_Tick);
            // 
            // labCopyright
            // 
            this.labCopyright.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labCopyright.AutoSize = true;
            this.labCopyright.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labCopyright.Location = new System.Drawing.Point(83, 251);
            this.labCopyright.Name = "labCopyright";
            this.labCopyright.Size = new System.Drawing.Size(394, 14);
            this.labCopyright.TabIndex = 1;
            this.labCopyright.Text = "Copyright © 2013 Syromex Software Co., Ltd. All rights reserved.";
            this.labCopyright.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // FlashForm
            // 
            this.AllowTransparency = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(560, 300);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.GControls.Add(this.labCopyright);
            this.Name = "FlashForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FlashForm";
            this.TopMost = true;
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FlashForm_Paint);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Timer tmrAnim;
        private DORLAVIO.Ctrls.GLabel labCopyright;

    }
}
