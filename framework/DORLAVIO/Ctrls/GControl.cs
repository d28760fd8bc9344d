using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Engine;
using DORLAVIO.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>
	/// Base of the skinned controls: a WinForms control that sits in an IGControlContainer, draws
	/// its skin images (blank when the skin has none) and tracks hover and press.
	/// </summary>
	public class GControl : ScrollableControl
	{
		private static ToolTip toolTip;
		private string skinName = string.Empty;
		private string backgroundSkin = string.Empty;
		private string toolTipText = string.Empty;
		private bool visibleCore = true;
		private bool loaded;
		private bool hot;
		private bool pressed;
		private BorderStyle borderStyle = BorderStyle.None;
		private Color borderColor = Color.FromArgb(204, 204, 204);

		public event EventHandler Load;
		public event EventHandler LanguageChanged;
		public new event SkinPaintEventHandler Paint;

		public GControl()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
		}

		[Browsable(false)]
		public new IGControlContainer Parent
		{
			get { return base.Parent as IGControlContainer; }
			set
			{
				IGControlContainer old = Parent;
				if (old == value)
					return;
				if (old != null)
					old.GControls.Remove(this);
				if (value != null)
					value.GControls.Add(this);
			}
		}

		/// <summary>The WinForms parent, whatever its kind.</summary>
		internal Control ParentControl
		{
			get { return ((Control)this).Parent; }
		}

		[DefaultValue("")]
		public virtual string SkinName
		{
			get { return skinName; }
			set { skinName = value ?? string.Empty; OnSkinChanged(EventArgs.Empty); }
		}

		[DefaultValue("")]
		public virtual string BackgroundSkin
		{
			get { return backgroundSkin; }
			set { backgroundSkin = value ?? string.Empty; Invalidate(); }
		}

		[DefaultValue("")]
		public string ToolTip
		{
			get { return toolTipText; }
			set
			{
				toolTipText = value ?? string.Empty;
				if (toolTip == null)
					toolTip = new ToolTip();
				toolTip.SetToolTip(this, toolTipText);
			}
		}

		[DefaultValue(false)]
		public bool DockWithMargin { get; set; }

		[DefaultValue(BorderStyle.None)]
		public BorderStyle BorderStyle
		{
			get { return borderStyle; }
			set { borderStyle = value; Invalidate(); }
		}

		public Color BorderColor
		{
			get { return borderColor; }
			set { borderColor = value; Invalidate(); }
		}

		/// <summary>The mouse is over the control.</summary>
		[Browsable(false)]
		public bool Hot
		{
			get { return hot; }
		}

		/// <summary>The left mouse button went down on the control and is still held.</summary>
		[Browsable(false)]
		public bool Pressed
		{
			get { return pressed; }
		}

		/// <summary>A control that takes clicks; the host form does not drag its window there.</summary>
		[Browsable(false)]
		public virtual bool Pressable
		{
			get { return false; }
		}

		/// <summary>The control's own visibility, whatever its parents show.</summary>
		[Browsable(false)]
		public bool VisibleCore
		{
			get { return visibleCore; }
			set { Visible = value; }
		}

		/// <summary>Mono restacks a window when it is made or its index changes, not when one made hidden is shown.</summary>
		private static readonly System.Reflection.MethodInfo UpdateZOrder = typeof(Control).GetMethod("UpdateZOrder", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);

		protected override void SetVisibleCore(bool value)
		{
			bool shown = value && !visibleCore && IsHandleCreated;
			visibleCore = value;
			base.SetVisibleCore(value);
			// So a control shown later lies where its index puts it, over those added before it.
			if (shown && UpdateZOrder != null)
				UpdateZOrder.Invoke(this, null);
		}

		/// <summary>Whether a call can still be run on the control's thread.</summary>
		public bool CanInvoke
		{
			get { return IsHandleCreated && !IsDisposed && !Disposing; }
		}

		public object SafeInvoke(Delegate method, params object[] args)
		{
			return SafeCall(this, method, args);
		}

		public object SafeInvoke(MethodInvoker method)
		{
			return SafeCall(this, method, null);
		}

		public void SafeBeginInvoke(Delegate method, params object[] args)
		{
			SafeBeginCall(this, method, args);
		}

		public void SafeBeginInvoke(MethodInvoker method)
		{
			SafeBeginCall(this, method, null);
		}

		/// <summary>Runs method on the control's thread; nothing when the control is gone.</summary>
		internal static object SafeCall(Control control, Delegate method, object[] args)
		{
			if (control.IsDisposed || control.Disposing)
				return null;
			control = UiControl(control);
			if (control.InvokeRequired)
			{
				if (!control.IsHandleCreated)
					return null;
				try
				{
					return control.Invoke(method, args);
				}
				catch (ObjectDisposedException)
				{
					return null;
				}
			}
			return method.DynamicInvoke(args);
		}

		/// <summary>The control whose thread the control's calls and window belong to.</summary>
		private static Control UiControl(Control control)
		{
			// Mono's InvokeRequired is false until the control's window is made (a page's OnLoad runs before that ends): ask the parents too, as .NET does.
			while ((!control.IsHandleCreated || !control.InvokeRequired) && control.Parent != null)
				control = control.Parent;
			// Not yet on a window: the newest open form gives the UI thread, so a page being placed meanwhile gets no window on this thread.
			if (!control.IsHandleCreated)
				control = NewestForm() ?? control;
			return control;
		}

		private static Form NewestForm()
		{
			try
			{
				FormCollection forms = Application.OpenForms;
				for (int i = forms.Count - 1; i >= 0; i--)
				{
					if (forms[i].IsHandleCreated && !forms[i].IsDisposed)
						return forms[i];
				}
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			return null;
		}

		internal static void SafeBeginCall(Control control, Delegate method, object[] args)
		{
			if (control.IsDisposed || control.Disposing || !control.IsHandleCreated)
				return;
			try
			{
				control.BeginInvoke(method, args);
			}
			catch (ObjectDisposedException)
			{
			}
			catch (InvalidOperationException)
			{
			}
		}

		/// <summary>
		/// A window belongs to the thread that makes it, and only the UI thread handles its messages: a control
		/// made, added or shown on a task's thread is created, with its children, on the UI thread.
		/// </summary>
		protected override void CreateHandle()
		{
			Control ui = UiControl(this);
			if (!ui.InvokeRequired || !ui.IsHandleCreated)
			{
				base.CreateHandle();
				return;
			}
			ui.Invoke(new MethodInvoker(delegate
			{
				CreateControl();
				if (!IsHandleCreated)
					base.CreateHandle();
			}));
		}

		/// <summary>A move or resize from a task's thread is done on the UI thread, which lays the window out and handles its messages.</summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			if (InvokeRequired)
				SafeCall(this, new Action<int, int, int, int, BoundsSpecified>(base.SetBoundsCore), new object[] { x, y, width, height, specified });
			else
				base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary>An invalidation from a task's thread marks the double buffer on the UI thread, which may be painting from it.</summary>
		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			if (InvokeRequired)
				SafeBeginCall(this, new Action<InvalidateEventArgs>(base.OnInvalidated), new object[] { e });
			else
				base.OnInvalidated(e);
		}

		protected virtual void OnSkinChanged(EventArgs e)
		{
			Invalidate();
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			if (!loaded)
			{
				loaded = true;
				OnLanguageChanged(EventArgs.Empty);
				OnLoad(EventArgs.Empty);
			}
		}

		protected virtual void OnLoad(EventArgs e)
		{
			Load?.Invoke(this, e);
		}

		/// <summary>Called once the control is created, to set its localized texts.</summary>
		protected virtual void OnLanguageChanged(EventArgs args)
		{
			OnLoadLanguage(args);
			LanguageChanged?.Invoke(this, args);
		}

		/// <summary>Where a control loads its localized texts.</summary>
		protected virtual void OnLoadLanguage(EventArgs e)
		{
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			hot = true;
			Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			hot = false;
			Invalidate();
			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				pressed = true;
				Invalidate();
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (pressed)
			{
				pressed = false;
				Invalidate();
			}
			base.OnMouseUp(e);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			Image image = SkinEngine.GetSkinImage(BackgroundSkin);
			if (image != null)
				e.Graphics.DrawImage(image, ClientRectangle);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (borderStyle != BorderStyle.None)
				OnPaintBorder(new SkinPaintEventArgs(e.Graphics, ClientRectangle));
			Paint?.Invoke(this, new SkinPaintEventArgs(e.Graphics, e.ClipRectangle));
		}

		/// <summary>Draws the one-pixel border in BorderColor.</summary>
		protected virtual void OnPaintBorder(SkinPaintEventArgs e)
		{
			using (Pen pen = new Pen(borderColor))
				e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && toolTip != null && toolTipText.Length > 0)
				toolTip.SetToolTip(this, null);
			base.Dispose(disposing);
		}
	}
}
