// Stand-in for the guide page that asks the user to allow the helper app to be installed on an Android phone: plain written steps.
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;

namespace Syromex.DrFone.USBDebugGuide
{
	public class InstallDeamonMainPage : GPanel
	{
		private readonly Label lblSteps = new Label();
		private readonly Button btnNext = new Button();

		public InstallDeamonMainPage(int vid, string manufacturer)
		{
			lblSteps.Text = string.Format(
				"Allow the helper app to be installed on your {0} phone:\n" +
				"1. Watch the phone's screen and tap \"Install\" or \"OK\" when asked.\n" +
				"2. If the phone blocks it, turn on \"Install via USB\" in Settings > Developer options.",
				string.IsNullOrEmpty(manufacturer) ? "Android" : manufacturer);
			lblSteps.Location = new Point(40, 40);
			lblSteps.AutoSize = true;
			btnNext.Text = "Next";
			btnNext.Location = new Point(40, 140);
			Controls.Add(lblSteps);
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
	}
}
