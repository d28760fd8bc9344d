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

		/// <summary>Keeps the anchor distances a moved or resized child keeps to its container's edges, which WinForms takes again at ResumeLayout(false).</summary>
		public override void InitLayout(object child, BoundsSpecified specified)
		{
			Default.InitLayout(child, specified);
		}

		public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
		{
			bool result = Default.Layout(container, layoutEventArgs);
			Control parent = (Control)container;
			// A scrollable control's DisplayRectangle already leaves out its Padding.
			Rectangle space = parent.DisplayRectangle;
			int left = space.Left, top = space.Top, right = space.Right, bottom = space.Bottom;
			bool fill = false;
			for (int i = parent.Controls.Count - 1; i >= 0; i--)
			{
				Control child = parent.Controls[i];
				if (!IsShown(parent, child))
					continue;
				Padding m = MarginOf(child);
				Rectangle at = child.Bounds;
				switch (child.Dock)
				{
					case DockStyle.Top: at = new Rectangle(left + m.Left, top + m.Top, System.Math.Max(0, right - left - m.Horizontal), at.Height); top = at.Bottom + m.Bottom; break;
					case DockStyle.Bottom: at = new Rectangle(left + m.Left, bottom - m.Bottom - at.Height, System.Math.Max(0, right - left - m.Horizontal), at.Height); bottom = at.Top - m.Top; break;
					case DockStyle.Left: at = new Rectangle(left + m.Left, top + m.Top, at.Width, System.Math.Max(0, bottom - top - m.Vertical)); left = at.Right + m.Right; break;
					case DockStyle.Right: at = new Rectangle(right - m.Right - at.Width, top + m.Top, at.Width, System.Math.Max(0, bottom - top - m.Vertical)); right = at.Left - m.Left; break;
					case DockStyle.Fill: fill = true; break;
				}
				if (child.Dock != DockStyle.None && child.Dock != DockStyle.Fill && child.Bounds != at)
					child.Bounds = at;
			}
			if (!fill)
				return result;
			Rectangle rest = new Rectangle(left, top, System.Math.Max(0, right - left), System.Math.Max(0, bottom - top));
			foreach (Control child in parent.Controls)
			{
				Padding m = MarginOf(child);
				Rectangle at = new Rectangle(rest.X + m.Left, rest.Y + m.Top, System.Math.Max(0, rest.Width - m.Horizontal), System.Math.Max(0, rest.Height - m.Vertical));
				if (child.Dock == DockStyle.Fill && IsShown(parent, child) && child.Bounds != at)
					child.Bounds = at;
			}
			return result;
		}

		/// <summary>A G control with DockWithMargin keeps its Margin round it; WinForms' docking ignores margins.</summary>
		private static Padding MarginOf(Control child)
		{
			GControl control = child as GControl;
			return control != null && control.DockWithMargin ? control.Margin : Padding.Empty;
		}

		/// <summary>The child's own visibility; a plain control shows as visible while its parent is hidden.</summary>
		private static bool IsShown(Control parent, Control child)
		{
			GControl control = child as GControl;
			return control != null ? control.VisibleCore : child.Visible || !parent.Visible;
		}
	}
}
