/*
 * Lists checks for a device that is connected but not recognised. Back raises BackClick, which
 * DeviceMainPage uses to return to its welcome page.
 */
using System;
using DORLAVIO.Localization;

namespace TunesGo.DeviceInfo
{
    [System.ComponentModel.ToolboxItem(false)]
    public partial class NoDeviceDetectedPage : DORLAVIO.Ctrls.GUserControl
    {
        public NoDeviceDetectedPage()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The designer text is replaced on load by localized text, with that English string as
            // the fallback.
            lbUnlockIOS.Text = ML.GetText("TGS_Unlock_IOS", "Unlock the device screen and connect the device again.");
        }

        /// <summary>
        /// Public so other code can trigger BackClick; obj is ignored and the sender is always this
        /// page.
        /// </summary>
        public void DoBack(Object obj, EventArgs e)
        {
            var handler = this.BackClick;
            if (handler != null) handler(this, e);
        }
        private void btnBack_Click(object sender, EventArgs e)
        {
            this.DoBack(this, e);
        }


        /// <summary>
        /// 点击返回事件
        /// </summary>
        public event EventHandler BackClick;
    }
}
