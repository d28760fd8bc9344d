/*
 * A semi-transparent overlay that shows GIF creation progress. A panel holding a tip label and a
 * progress bar is kept centred in the control, and UpdateProgress sets both through SafeInvoke.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using ZALRELIN.Common;

using DORLAVIO.Ctrls;
using Syromex.Multimedia;

namespace TunesGo.DeviceRes.GifMaker
{
    [ToolboxItem(true)]
    public partial class GifGenerateProgress : GUserControl
    {
        public GifGenerateProgress()
        {
            InitializeComponent();
            this.BackColor = Color.FromArgb(200, 255, 255, 255);
        }

        /// <summary>
        /// 更新进度
        /// </summary>
        /// <param name="nProgress"></param>
        /// <param name="text"></param>
        public void UpdateProgress(int nProgress, string text)
        {
            SafeInvoke(new MethodInvoker(() => {
                ProgressBar.Value = nProgress;
                lblTips.Text = text;
            }));
        }

        private void GifGenerateProgress_Resize(object sender, EventArgs e)
        {
            // Integer centring; for example, a height of 450 with a 158-high panel gives a top of
            // 146.
            pnl.Top = (this.Height - pnl.Height) / 2;
            pnl.Left = (this.Width - pnl.Width) / 2;
        }
    }
}
