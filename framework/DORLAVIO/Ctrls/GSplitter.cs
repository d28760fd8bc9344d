using System;
using System.Drawing;
using System.Windows.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>A docked bar that resizes the control docked against it when dragged.</summary>
	public class GSplitter : GControl
	{
		private Point dragStart;
		private bool dragging;

		public event SplitterEventHandler SplitterMoved;

		public GSplitter()
		{
			SetStyle(ControlStyles.Selectable, false);
			Dock = DockStyle.Left;
			Width = 3;
		}

		public override bool Pressable
		{
			get { return true; }
		}

		private bool Horizontal
		{
			get { return Dock == DockStyle.Top || Dock == DockStyle.Bottom; }
		}

		protected override void OnDockChanged(EventArgs e)
		{
			base.OnDockChanged(e);
			Cursor = Horizontal ? Cursors.HSplit : Cursors.VSplit;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
			{
				dragging = true;
				dragStart = e.Location;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (!dragging)
				return;
			dragging = false;
			Control target = FindTarget();
			if (target == null)
				return;
			int delta = Horizontal ? e.Y - dragStart.Y : e.X - dragStart.X;
			if (Dock == DockStyle.Right || Dock == DockStyle.Bottom)
				delta = -delta;
			if (Horizontal)
				target.Height = Math.Max(25, target.Height + delta);
			else
				target.Width = Math.Max(25, target.Width + delta);
			SplitterMoved?.Invoke(this, new SplitterEventArgs(Left + e.X, Top + e.Y, Left, Top));
		}

		/// <summary>The sibling docked on the same side whose edge touches the splitter.</summary>
		private Control FindTarget()
		{
			if (ParentControl == null)
				return null;
			foreach (Control c in ParentControl.Controls)
			{
				if (c == this || c.Dock != Dock || !c.Visible)
					continue;
				if ((Dock == DockStyle.Left && c.Right == Left) || (Dock == DockStyle.Right && c.Left == Right)
					|| (Dock == DockStyle.Top && c.Bottom == Top) || (Dock == DockStyle.Bottom && c.Top == Bottom))
					return c;
			}
			return null;
		}
	}
}
