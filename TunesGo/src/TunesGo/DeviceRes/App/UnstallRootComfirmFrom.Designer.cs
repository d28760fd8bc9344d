using System;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
namespace TunesGo.DeviceRes.App
{
    partial class UnstallRootComfirmFrom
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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMessage = new DORLAVIO.Ctrls.GLabel();
            this.btnCancel = new DORLAVIO.Ctrls.GButton();
            this.btnRoot = new DORLAVIO.Ctrls.GButton();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(9, 4);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(398, 90);
            this.lblMessage.Text = "Unintall Failed. Please root your device first.";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(21, 97);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 32);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnRoot
            // 
            this.btnRoot.BackgroundSkin = "BlueButton";
            this.btnRoot.Location = new System.Drawing.Point(308, 97);
            this.btnRoot.Name = "btnRoot";
            this.btnRoot.Size = new System.Drawing.Size(93, 32);
            this.btnRoot.Text = "Root";
            this.btnRoot.Click += new System.EventHandler(this.btnRoot_Click);
            // 
            // UnstallRootComfirmFrom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(413, 141);
            this.GControls.Add(this.lblMessage);
            this.GControls.Add(this.btnCancel);
            this.GControls.Add(this.btnRoot);
            this.Name = "UnstallRootComfirmFrom";
            this.Text = "UnstallRootComfirmFrom";
            this.ResumeLayout(false);

        }
        #endregion

        private GLabel lblMessage;
        private GButton btnCancel;
        private GButton btnRoot;
    }
}
