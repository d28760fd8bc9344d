using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>Tabs along the top; clicking one shows its GTabPage below them.</summary>
	public class GTabControl : GScrollableControl
	{
		private const int TabHeight = 27;
		private GTabPage selected;
		private Point padding = new Point(6, 3);

		public GTabControl()
		{
			SetStyle(ControlStyles.Selectable, true);
		}

		/// <summary>Space around each tab's caption.</summary>
		public new Point Padding
		{
			get { return padding; }
			set { padding = value; Invalidate(); }
		}

		public override bool Pressable
		{
			get { return true; }
		}

		private IEnumerable<GTabPage> Pages
		{
			get
			{
				foreach (GControl control in GControls)
				{
					GTabPage page = control as GTabPage;
					if (page != null)
						yield return page;
				}
			}
		}

		protected internal override void OnGControlsChanged()
		{
			base.OnGControlsChanged();
			GTabPage first = null;
			foreach (GTabPage page in Pages)
			{
				first = first ?? page;
				if (page == selected)
					first = page;
			}
			SelectPage(first);
		}

		private void SelectPage(GTabPage page)
		{
			selected = page;
			foreach (GTabPage p in Pages)
			{
				p.Bounds = new Rectangle(0, TabHeight, Width, Math.Max(0, Height - TabHeight));
				p.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				p.Visible = p == page;
			}
			Invalidate();
		}

		private IEnumerable<KeyValuePair<GTabPage, Rectangle>> Tabs(Graphics g)
		{
			int x = 0;
			foreach (GTabPage page in Pages)
			{
				int width = TextRenderer.MeasureText(g, page.Text, Font).Width + 2 * padding.X;
				yield return new KeyValuePair<GTabPage, Rectangle>(page, new Rectangle(x, 0, width, TabHeight));
				x += width;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			using (Graphics g = CreateGraphics())
			{
				foreach (KeyValuePair<GTabPage, Rectangle> tab in Tabs(g))
				{
					if (tab.Value.Contains(e.Location))
						SelectPage(tab.Key);
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			foreach (KeyValuePair<GTabPage, Rectangle> tab in Tabs(e.Graphics))
			{
				Rectangle r = tab.Value;
				bool current = tab.Key == selected;
				if (!current)
					r.Inflate(0, -2);
				r.Offset(0, current ? 0 : 2);
				e.Graphics.FillRectangle(current ? SystemBrushes.Window : SystemBrushes.Control, r);
				e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height);
				TextRenderer.DrawText(e.Graphics, tab.Key.Text, Font, r, ForeColor,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
			}
			e.Graphics.DrawLine(SystemPens.ControlDark, 0, TabHeight - 1, Width, TabHeight - 1);
			base.OnPaint(e);
		}
	}
}
