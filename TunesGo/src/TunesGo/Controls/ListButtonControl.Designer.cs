namespace TunesGo.Controls
{
    partial class ListButtonControl
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.ImgIocn = new DORLAVIO.Ctrls.GImage();
            this.pnkBk = new DORLAVIO.Ctrls.GPanel();
            this.labTitle = new DORLAVIO.Ctrls.GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.ImgIocn)).BeginInit();
            this.pnkBk.SuspendLayout();
            this.SuspendLayout();
            // 
            // ImgIocn
            // 
            this.ImgIocn.Location = new System.Drawing.Point(21, 3);
            this.ImgIocn.Name = "ImgIocn";
            this.ImgIocn.Size = new System.Drawing.Size(64, 60);
            this.ImgIocn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.ImgIocn.SkinName = "btnCopytoDevice";
            this.ImgIocn.TabIndex = 1;
            // 
            // pnkBk
            // 
            this.pnkBk.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom 
                | System.Windows.Forms.AnchorStyles.Left 
                | System.Windows.Forms.AnchorStyles.Right;
            this.pnkBk.GControls.Add(this.labTitle);
            this.pnkBk.Location = new System.Drawing.Point(95, 5);
            this.pnkBk.Name = "pnkBk";
            this.pnkBk.Size = new System.Drawing.Size(275, 57);
            this.pnkBk.TabIndex = 0;
            // 
            // labTitle
            // 
            this.labTitle.AutoHeight = true;
            this.labTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labTitle.DockWithMargin = true;
            this.labTitle.Font = new System.Drawing.Font("Tahoma", 11.5F);
            this.labTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.labTitle.Location = new System.Drawing.Point(3, 3);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(269, 51);
            this.labTitle.TabIndex = 0;
            this.labTitle.Text = "Copy Music from Device to iTunes";
            this.labTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ListButtonControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundSkin = "ImgListButtonBK";
            this.GControls.Add(this.ImgIocn);
            this.GControls.Add(this.pnkBk);
            this.MinimumSize = new System.Drawing.Size(390, 66);
            this.Name = "ListButtonControl";
            this.Size = new System.Drawing.Size(390, 66);
            this.SizeChanged += new System.EventHandler(this.ListButtonControl_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.ImgIocn)).EndInit();
            this.pnkBk.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion

        private DORLAVIO.Ctrls.GImage ImgIocn;
        private DORLAVIO.Ctrls.GPanel pnkBk;
        private DORLAVIO.Ctrls.GLabel labTitle;

    }
}
