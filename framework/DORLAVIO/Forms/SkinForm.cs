using System;
using System.ComponentModel;
using System.Drawing.Text;
using System.Windows.Forms;
using DORLAVIO.Ctrls;

namespace DORLAVIO.Forms
{
	/// <summary>
	/// Base of the program's windows. It keeps the system frame; the skin flags only record what
	/// the original drew itself.
	/// </summary>
	public class SkinForm : Form
	{
		private static readonly WindowTransition defaultTransition = new WindowTransition();
		private readonly WindowTransition exitTransition = new WindowTransition();
		private readonly WindowTransition appearTransition = new WindowTransition();

		public event EventHandler LanguageChanged;

		public SkinForm()
		{
			exitTransition.AnimateType = defaultTransition.AnimateType;
			appearTransition.AnimateType = defaultTransition.AnimateType;
		}

		public static TextRenderingHint DefaultTextRenderingHint { get; set; } = TextRenderingHint.SystemDefault;

		public static WindowTransition DefaultTransition
		{
			get { return defaultTransition; }
		}

		[Browsable(false)]
		public WindowTransition AppearTransition
		{
			get { return appearTransition; }
		}

		[Browsable(false)]
		public WindowTransition ExitTransition
		{
			get { return exitTransition; }
		}

		[DefaultValue("")]
		public string SkinName { get; set; } = string.Empty;

		[DefaultValue(false)]
		public bool FullSkin { get; set; }

		[DefaultValue(false)]
		public bool HideTitleBar { get; set; }

		[DefaultValue(false)]
		public bool HideTitleText { get; set; }

		public object SafeInvoke(Delegate method, params object[] args)
		{
			return GControl.SafeCall(this, method, args);
		}

		public object SafeInvoke(MethodInvoker method)
		{
			return GControl.SafeCall(this, method, null);
		}

		public void SafeBeginInvoke(Delegate method, params object[] args)
		{
			GControl.SafeBeginCall(this, method, args);
		}

		public void SafeBeginInvoke(MethodInvoker method)
		{
			GControl.SafeBeginCall(this, method, null);
		}

		protected override void OnLoad(EventArgs e)
		{
			OnLanguageChanged(EventArgs.Empty);
			base.OnLoad(e);
		}

		/// <summary>Keeps a window centred on its owner inside the screen, as WinForms' CenterToParent does (Mono's lets it run off the top).</summary>
		protected override void OnShown(EventArgs e)
		{
			if (StartPosition == FormStartPosition.CenterParent)
			{
				System.Drawing.Rectangle screen = Screen.FromControl(this).WorkingArea;
				Location = new System.Drawing.Point(Math.Max(screen.X, Math.Min(Left, screen.Right - Width)), Math.Max(screen.Y, Math.Min(Top, screen.Bottom - Height)));
			}
			base.OnShown(e);
		}

		/// <summary>Called when the form loads, to set its localized texts.</summary>
		protected virtual void OnLanguageChanged(EventArgs args)
		{
			LanguageChanged?.Invoke(this, args);
		}
	}
}
