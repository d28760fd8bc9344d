using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>Holds pages filling its area and shows only the ActivePage.</summary>
	public class GPageControl : GScrollableControl, ISupportInitialize
	{
		private GControl activePage;

		public event EventHandler PageChanged;

		[Browsable(false)]
		public GControls Pages
		{
			get { return GControls; }
		}

		public GControl ActivePage
		{
			get { return activePage; }
			set
			{
				if (activePage == value)
					return;
				activePage = value;
				ShowActivePage();
				OnPageChanged(EventArgs.Empty);
			}
		}

		public void BeginUpdate()
		{
			SuspendLayout();
		}

		public void EndUpdate()
		{
			ResumeLayout();
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		protected virtual void OnPageChanged(EventArgs e)
		{
			PageChanged?.Invoke(this, e);
		}

		protected internal override void OnGControlsChanged()
		{
			base.OnGControlsChanged();
			if (activePage != null && !Pages.Contains(activePage))
				activePage = null;
			ShowActivePage();
		}

		private void ShowActivePage()
		{
			foreach (GControl page in Pages)
			{
				page.Dock = DockStyle.Fill;
				page.Visible = page == activePage;
			}
			if (activePage != null && Pages.Contains(activePage))
				activePage.BringToFront();
		}
	}
}
