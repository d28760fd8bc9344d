using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>Lays its visible controls out left to right with their margins, wrapping at the edge.</summary>
	public class GFlowLayoutPanel : GScrollableControl
	{
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool AutoSize
		{
			get { return base.AutoSize; }
			set { base.AutoSize = value; PerformLayout(); }
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			return new Size(Width, Flow(Width, false) + Padding.Bottom);
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			int height = Flow(ClientSize.Width, true) + Padding.Bottom;
			if (AutoSize && Height != height)
				Height = height;
		}

		protected internal override void OnGControlsChanged()
		{
			base.OnGControlsChanged();
			PerformLayout();
		}

		/// <summary>Places the controls when place is set; returns the bottom of the last row.</summary>
		private int Flow(int width, bool place)
		{
			int x = Padding.Left, y = Padding.Top, rowHeight = 0;
			Point scroll = AutoScrollPosition;
			foreach (GControl control in GControls)
			{
				if (!control.VisibleCore)
					continue;
				Size size = control.Size;
				Padding m = control.Margin;
				if (x > Padding.Left && x + m.Horizontal + size.Width > width - Padding.Right)
				{
					x = Padding.Left;
					y += rowHeight;
					rowHeight = 0;
				}
				if (place)
					control.Location = new Point(x + m.Left + scroll.X, y + m.Top + scroll.Y);
				x += m.Horizontal + size.Width;
				rowHeight = Math.Max(rowHeight, m.Vertical + size.Height);
			}
			return y + rowHeight;
		}
	}
}
