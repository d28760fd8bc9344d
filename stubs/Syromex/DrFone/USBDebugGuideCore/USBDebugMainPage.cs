// Stand-in for the USB-debugging guide page: plain written steps for turning on USB debugging, and a link for when the phone still does not connect.
using System;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;

namespace Syromex.DrFone.USBDebugGuideCore
{
	public class USBDebugMainPage : GPanel
	{
		private readonly Label lblSteps = new Label();
		private readonly LinkLabel lnkConnectFailed = new LinkLabel();
		private readonly Button btnNext = new Button();

		public event EventHandler ConnectFailedClick;

		public USBDebugMainPage(string manufacturer, bool showNext)
		{
			lblSteps.Text = string.Format(
				"Turn on USB debugging on your {0} phone:\n" +
				"1. Open Settings > About phone and tap \"Build number\" seven times.\n" +
				"2. Go back to Settings > Developer options and turn on \"USB debugging\".\n" +
				"3. Reconnect the phone and allow USB debugging for this computer.",
				string.IsNullOrEmpty(manufacturer) ? "Android" : manufacturer);
			lblSteps.Location = new Point(40, 40);
			lblSteps.AutoSize = true;
			lnkConnectFailed.Text = "Still not connected?";
			lnkConnectFailed.AutoSize = true;
			lnkConnectFailed.Location = new Point(40, 160);
			lnkConnectFailed.LinkClicked += (sender, e) =>
			{
				EventHandler handler = ConnectFailedClick;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			};
			btnNext.Text = "Next";
			btnNext.Location = new Point(40, 200);
			btnNext.Visible = showNext;
			Controls.Add(lblSteps);
			Controls.Add(lnkConnectFailed);
			Controls.Add(btnNext);
		}

		public bool NextButtonVisible
		{
			get { return btnNext.Visible; }
			set { btnNext.Visible = value; }
		}

		public Color PageBackColor
		{
			get { return BackColor; }
			set { BackColor = value; }
		}

		/// <summary>Hides the "still not connected" link.</summary>
		public bool FAQHidden
		{
			get { return !lnkConnectFailed.Visible; }
			set { lnkConnectFailed.Visible = !value; }
		}
	}
}
