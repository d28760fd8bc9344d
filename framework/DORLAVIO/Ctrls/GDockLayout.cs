using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace DORLAVIO.Ctrls
{
	/// <summary>
	/// Docks a G container's controls as WinForms does, in the order GControls gives them (the first
	/// added docks first), but with the Fill ones last: they take what all the other docked ones leave.
	/// </summary>
	internal class GDockLayout : LayoutEngine
	{
		public static readonly GDockLayout Instance = new GDockLayout();

		private static readonly LayoutEngine Default = new Control().LayoutEngine;

		/// <summary>Mono keeps an anchored child's distances to the far edges through InitLayout (ResumeLayout(false) calls it).</summary>
		public override void InitLayout(object child, BoundsSpecified specified)
		{
			Default.InitLayout(child, specified);
		}

		public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
		{
			bool result = Default.Layout(container, layoutEventArgs);
			Control parent = (Control)container;
			Rectangle space = parent.DisplayRectangle;
			Padding padding = parent.Padding;
			int left = space.Left + padding.Left, top = space.Top + padding.Top;
			int right = space.Right - padding.Right, bottom = space.Bottom - padding.Bottom;
			bool fill = false;
			for (int i = parent.Controls.Count - 1; i >= 0; i--)
			{
				Control child = parent.Controls[i];
				if (!IsShown(parent, child))
					continue;
				switch (child.Dock)
				{
					case DockStyle.Top: top = child.Bottom; break;
					case DockStyle.Bottom: bottom = child.Top; break;
					case DockStyle.Left: left = child.Right; break;
					case DockStyle.Right: right = child.Left; break;
					case DockStyle.Fill: fill = true; break;
				}
			}
			if (!fill)
				return result;
			Rectangle rest = new Rectangle(left, top, System.Math.Max(0, right - left), System.Math.Max(0, bottom - top));
			foreach (Control child in parent.Controls)
			{
				if (child.Dock == DockStyle.Fill && IsShown(parent, child) && child.Bounds != rest)
					child.Bounds = rest;
			}
			return result;
		}

		/// <summary>The child's own visibility; a plain control shows as visible while its parent is hidden.</summary>
		private static bool IsShown(Control parent, Control child)
		{
			GControl control = child as GControl;
			return control != null ? control.VisibleCore : child.Visible || !parent.Visible;
		}
	}
}
