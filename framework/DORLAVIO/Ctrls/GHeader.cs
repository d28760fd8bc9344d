using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace DORLAVIO.Ctrls
{
	/// <summary>The column header of a list: its items side by side, clickable and resizable.</summary>
	public class GHeader : GScrollableControl
	{
		private readonly GControlCollection<GHeaderItem> items;

		public event ColumnClickEventHandler ColumnClick;

		/// <summary>A column was added, removed or resized.</summary>
		public event EventHandler ColumnsChanged;

		public GHeader()
		{
			items = new GControlCollection<GHeaderItem>(GControls);
			AutoScroll = false;
			ScrollBars = GScrollBars.None;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GControlCollection<GHeaderItem> Items
		{
			get { return items; }
		}

		[DefaultValue(true)]
		public bool Clickable { get; set; } = true;

		/// <summary>Width of all visible columns.</summary>
		[Browsable(false)]
		public int ColumnsWidth
		{
			get
			{
				int width = 0;
				foreach (GHeaderItem item in items)
					width += item.Visible ? item.Width : 0;
				return width;
			}
		}

		protected internal override void OnGControlsChanged()
		{
			base.OnGControlsChanged();
			ArrangeItems();
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			ArrangeItems();
		}

		private void ArrangeItems()
		{
			int x = 0;
			foreach (GHeaderItem item in items)
			{
				item.Bounds = new Rectangle(x, 0, item.Width, Height);
				x += item.VisibleCore ? item.Width : 0;
			}
			ColumnsChanged?.Invoke(this, EventArgs.Empty);
		}

		internal void OnItemClick(GHeaderItem item)
		{
			if (Clickable)
				ColumnClick?.Invoke(this, new ColumnClickEventArgs(items.IndexOf(item)));
		}

		internal void OnItemResized()
		{
			ArrangeItems();
		}

		/// <summary>One column: caption, sort arrow, and a right edge that can be dragged.</summary>
		public class GHeaderItem : GScrollableControl
		{
			private SortOrder sortDirection = SortOrder.None;
			private HorizontalAlignment textAlign = HorizontalAlignment.Left;
			private int resizeFrom = -1;

			public GHeaderItem()
			{
				SetStyle(ControlStyles.Selectable, false);
				AutoScroll = false;
				ScrollBars = GScrollBars.None;
				Width = 60;
			}

			[DefaultValue(SortOrder.None)]
			public SortOrder SortDirection
			{
				get { return sortDirection; }
				set { sortDirection = value; Invalidate(); }
			}

			[DefaultValue(HorizontalAlignment.Left)]
			public HorizontalAlignment TextAlign
			{
				get { return textAlign; }
				set { textAlign = value; Invalidate(); }
			}

			[DefaultValue(true)]
			public bool AllowResize { get; set; } = true;

			/// <summary>The column's position in its header, or -1.</summary>
			[Browsable(false)]
			public int Index
			{
				get { return Header == null ? -1 : Header.Items.IndexOf(this); }
			}

			private GHeader Header
			{
				get { return ParentControl as GHeader; }
			}

			public override bool Pressable
			{
				get { return true; }
			}

			/// <summary>Steps the direction None, Ascending, Descending and back to None.</summary>
			public void SpinSortDirection()
			{
				SortDirection = sortDirection == SortOrder.None ? SortOrder.Ascending
					: sortDirection == SortOrder.Ascending ? SortOrder.Descending : SortOrder.None;
			}

			protected override void OnTextChanged(EventArgs e)
			{
				Invalidate();
				base.OnTextChanged(e);
			}

			protected override void OnSizeChanged(EventArgs e)
			{
				base.OnSizeChanged(e);
				Header?.OnItemResized();
			}

			private bool OnEdge(int x)
			{
				return AllowResize && x >= Width - 4;
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				if (e.Button == MouseButtons.Left && OnEdge(e.X))
					resizeFrom = e.X - Width;
				base.OnMouseDown(e);
			}

			protected override void OnMouseMove(MouseEventArgs e)
			{
				base.OnMouseMove(e);
				if (resizeFrom != -1)
					Width = Math.Max(MinimumSize.Width, e.X - resizeFrom);
				Cursor = resizeFrom != -1 || OnEdge(e.X) ? Cursors.VSplit : Cursors.Default;
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				bool resized = resizeFrom != -1;
				resizeFrom = -1;
				base.OnMouseUp(e);
				if (!resized && e.Button == MouseButtons.Left && ClientRectangle.Contains(e.Location))
					Header?.OnItemClick(this);
			}

			protected override void OnPaintBackground(PaintEventArgs e)
			{
				base.OnPaintBackground(e);
				using (Pen pen = new Pen(SystemColors.ControlDark))
				{
					e.Graphics.DrawLine(pen, Width - 1, 3, Width - 1, Height - 4);
					e.Graphics.DrawLine(pen, 0, Height - 1, Width, Height - 1);
				}
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				int arrow = sortDirection == SortOrder.None ? 0 : 12;
				Rectangle text = new Rectangle(4, 0, Math.Max(0, Width - 8 - arrow), Height);
				TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis
					| (textAlign == HorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter : textAlign == HorizontalAlignment.Right ? TextFormatFlags.Right : 0);
				TextRenderer.DrawText(e.Graphics, Text, Font, text, ForeColor, flags);
				if (arrow > 0)
				{
					int x = Width - 4 - arrow + 2, y = Height / 2;
					Point[] points = sortDirection == SortOrder.Ascending
						? new[] { new Point(x, y + 2), new Point(x + 8, y + 2), new Point(x + 4, y - 2) }
						: new[] { new Point(x, y - 2), new Point(x + 8, y - 2), new Point(x + 4, y + 2) };
					using (SolidBrush brush = new SolidBrush(ForeColor))
						e.Graphics.FillPolygon(brush, points);
				}
				base.OnPaint(e);
			}
		}
	}
}
