using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Engine;

namespace DORLAVIO.Ctrls
{
	/// <summary>
	/// A tree of GTreeNodes drawn row by row: expand marks, ImageList images, selection and hot
	/// rows, BeforeExpand/BeforeCollapse, and text edited in place.
	/// </summary>
	public class GTreeView : GScrollableControl
	{
		private readonly GTreeNodeCollection nodes;
		private GTreeNode selectedNode;
		private GTreeNode hotNode;
		private GTreeNode editedNode;
		private TextBox editor;
		private int itemHeight = 20;
		private int indent = 19;
		private int updating;

		public event EventHandler SelectedNodeChanged;
		public event GTreeViewCancelEventHandler BeforeExpand;
		public event GTreeViewCancelEventHandler BeforeCollapse;

		public GTreeView()
		{
			nodes = new GTreeNodeCollection(this, null);
			SetStyle(ControlStyles.Selectable, true);
			AutoScroll = true;
			BackColor = SystemColors.Window;
		}

		[Browsable(false)]
		public GTreeNodeCollection Nodes
		{
			get { return nodes; }
		}

		[Browsable(false)]
		public GTreeNode SelectedNode
		{
			get { return selectedNode; }
			set
			{
				if (selectedNode == value)
					return;
				selectedNode = value;
				if (value != null)
				{
					for (GTreeNode p = value.Parent; p != null; p = p.Parent)
						p.expanded = true;
					UpdateScrollSize();
					EnsureVisible(value);
				}
				Invalidate();
				SelectedNodeChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		internal GTreeNode HotNode
		{
			get { return hotNode; }
		}

		public ImageList ImageList { get; set; }

		[DefaultValue(20)]
		public int ItemHeight
		{
			get { return itemHeight; }
			set { itemHeight = Math.Max(1, value); UpdateScrollSize(); }
		}

		[DefaultValue(19)]
		public int Indent
		{
			get { return indent; }
			set { indent = value; Invalidate(); }
		}

		[DefaultValue(true)]
		public bool ShowLines { get; set; } = true;

		[DefaultValue(false)]
		public bool FullRowSelect { get; set; }

		[DefaultValue(true)]
		public bool HideSelection { get; set; } = true;

		[DefaultValue("")]
		public string PlusMinusSkin { get; set; } = string.Empty;

		public Color HighlightBackColor { get; set; } = SystemColors.Highlight;

		public Color HighlightForeColor { get; set; } = SystemColors.HighlightText;

		public Color HighlightNoFocusBackColor { get; set; } = SystemColors.Control;

		public Color HighlightNoFocusForeColor { get; set; } = SystemColors.ControlText;

		public Color HotlightBackColor { get; set; } = Color.FromArgb(229, 243, 255);

		public Color HotlightForeColor { get; set; } = SystemColors.ControlText;

		public Color FrameSelectionBorderColor { get; set; } = SystemColors.Highlight;

		public Color FrameSelectionFillColor { get; set; } = Color.FromArgb(60, SystemColors.Highlight);

		public override bool Pressable
		{
			get { return true; }
		}

		public void BeginUpdate()
		{
			updating++;
		}

		public void EndUpdate()
		{
			if (updating > 0 && --updating == 0)
				UpdateScrollSize();
		}

		/// <summary>The node on the row at a client point, or null.</summary>
		public GTreeNode GetNodeAt(Point point)
		{
			int row = (point.Y - AutoScrollPosition.Y) / itemHeight;
			List<GTreeNode> rows = VisibleRows();
			return point.Y >= 0 && row >= 0 && row < rows.Count ? rows[row] : null;
		}

		internal void SetExpanded(GTreeNode node, bool expand)
		{
			if (node.expanded == expand)
				return;
			GTreeViewCancelEventArgs args = new GTreeViewCancelEventArgs(node);
			if (expand)
				BeforeExpand?.Invoke(this, args);
			else
				BeforeCollapse?.Invoke(this, args);
			if (args.Cancel)
				return;
			node.expanded = expand;
			if (!expand && selectedNode != null && IsUnder(selectedNode, node))
				SelectedNode = node;
			UpdateScrollSize();
		}

		private static bool IsUnder(GTreeNode node, GTreeNode ancestor)
		{
			for (GTreeNode p = node.Parent; p != null; p = p.Parent)
				if (p == ancestor)
					return true;
			return false;
		}

		internal void OnNodesChanged()
		{
			UpdateScrollSize();
		}

		internal void OnNodeRemoved(GTreeNode node)
		{
			if (selectedNode != null && (selectedNode == node || IsUnder(selectedNode, node)))
			{
				selectedNode = null;
				SelectedNodeChanged?.Invoke(this, EventArgs.Empty);
			}
			if (hotNode == node)
				hotNode = null;
		}

		internal void BeginEdit(GTreeNode node)
		{
			EndEdit(false);
			int row = VisibleRows().IndexOf(node);
			if (row < 0)
				return;
			editedNode = node;
			editor = new TextBox();
			editor.Text = node.Text;
			editor.Font = Font;
			int x = TextLeft(node);
			editor.SetBounds(x, row * itemHeight + AutoScrollPosition.Y + (itemHeight - editor.Height) / 2, Math.Max(40, ClientSize.Width - x - 2), editor.Height);
			editor.KeyDown += delegate (object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
				{
					e.Handled = true;
					EndEdit(e.KeyCode == Keys.Escape);
				}
			};
			editor.LostFocus += delegate { EndEdit(false); };
			Controls.Add(editor);
			editor.Focus();
			editor.SelectAll();
		}

		internal void EndEdit(bool cancel)
		{
			TextBox box = editor;
			if (box == null)
				return;
			editor = null;
			if (!cancel && box.Text.Trim().Length > 0)
				editedNode.Text = box.Text.Trim();
			editedNode = null;
			Controls.Remove(box);
			box.Dispose();
			Focus();
		}

		/// <summary>The nodes on screen rows, top to bottom.</summary>
		private List<GTreeNode> VisibleRows()
		{
			List<GTreeNode> rows = new List<GTreeNode>();
			AddRows(nodes, rows);
			return rows;
		}

		private static void AddRows(GTreeNodeCollection collection, List<GTreeNode> rows)
		{
			foreach (GTreeNode node in collection)
			{
				rows.Add(node);
				if (node.expanded)
					AddRows(node.Nodes, rows);
			}
		}

		private void UpdateScrollSize()
		{
			if (updating > 0)
				return;
			AutoScrollMinSize = new Size(0, VisibleRows().Count * itemHeight);
			Invalidate();
		}

		private void EnsureVisible(GTreeNode node)
		{
			int top = VisibleRows().IndexOf(node) * itemHeight;
			int scroll = -AutoScrollPosition.Y;
			if (top < scroll)
				AutoScrollPosition = new Point(0, top);
			else if (top + itemHeight > scroll + ClientSize.Height)
				AutoScrollPosition = new Point(0, top + itemHeight - ClientSize.Height);
		}

		private int GlyphLeft(GTreeNode node)
		{
			return node.Level * indent + 2;
		}

		private int TextLeft(GTreeNode node)
		{
			int x = GlyphLeft(node) + 16;
			if (ImageList != null && node.ImageIndex >= 0 && node.ImageIndex < ImageList.Images.Count)
				x += ImageList.ImageSize.Width + 3;
			return x;
		}

		protected override void OnScroll(ScrollEventArgs se)
		{
			base.OnScroll(se);
			Invalidate();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			Invalidate();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();
			GTreeNode node = GetNodeAt(e.Location);
			if (node != null && node.Enabled)
			{
				int glyph = GlyphLeft(node);
				if (e.Button == MouseButtons.Left && node.HasChildren && e.X >= glyph && e.X < glyph + 16)
				{
					SetExpanded(node, !node.expanded);
				}
				else
				{
					SelectedNode = node;
				}
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			GTreeNode node = GetNodeAt(e.Location);
			if (node != null && node.Enabled && node.HasChildren)
				SetExpanded(node, !node.expanded);
			base.OnMouseDoubleClick(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			GTreeNode node = GetNodeAt(e.Location);
			if (node != hotNode)
			{
				hotNode = node;
				Invalidate();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			hotNode = null;
			base.OnMouseLeave(e);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			Keys key = keyData & Keys.KeyCode;
			return key == Keys.Up || key == Keys.Down || key == Keys.Left || key == Keys.Right || base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			List<GTreeNode> rows = VisibleRows();
			int row = selectedNode == null ? -1 : rows.IndexOf(selectedNode);
			if (e.KeyCode == Keys.Down && row + 1 < rows.Count)
				SelectedNode = rows[row + 1];
			else if (e.KeyCode == Keys.Up && row > 0)
				SelectedNode = rows[row - 1];
			else if (e.KeyCode == Keys.Right && selectedNode != null)
				SetExpanded(selectedNode, true);
			else if (e.KeyCode == Keys.Left && selectedNode != null)
			{
				if (selectedNode.expanded)
					SetExpanded(selectedNode, false);
				else if (selectedNode.Parent != null)
					SelectedNode = selectedNode.Parent;
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			List<GTreeNode> rows = VisibleRows();
			Image plusMinus = SkinEngine.GetSkinImage(PlusMinusSkin);
			int first = Math.Max(0, (e.ClipRectangle.Top - AutoScrollPosition.Y) / itemHeight);
			for (int i = first; i < rows.Count; i++)
			{
				GTreeNode node = rows[i];
				int y = i * itemHeight + AutoScrollPosition.Y;
				if (y > e.ClipRectangle.Bottom)
					break;
				int textLeft = TextLeft(node);
				string text = node.Text;
				int textWidth = TextRenderer.MeasureText(e.Graphics, text, Font).Width + 4;
				Rectangle row = FullRowSelect ? new Rectangle(0, y, ClientSize.Width, itemHeight) : new Rectangle(textLeft - 2, y, textWidth, itemHeight);
				Color fore = node.Enabled ? ForeColor : SystemColors.GrayText;
				bool focused = Focused || editor != null;
				if (node == selectedNode && (focused || !HideSelection))
				{
					using (SolidBrush brush = new SolidBrush(focused ? HighlightBackColor : HighlightNoFocusBackColor))
						e.Graphics.FillRectangle(brush, row);
					fore = focused ? HighlightForeColor : HighlightNoFocusForeColor;
				}
				else if (node == hotNode && node.Enabled)
				{
					using (SolidBrush brush = new SolidBrush(HotlightBackColor))
						e.Graphics.FillRectangle(brush, row);
					fore = HotlightForeColor;
				}
				if (node.HasChildren)
				{
					Rectangle glyph = new Rectangle(GlyphLeft(node), y + (itemHeight - 9) / 2, 9, 9);
					if (plusMinus != null)
					{
						int half = plusMinus.Width / 2;
						e.Graphics.DrawImage(plusMinus, new Rectangle(glyph.X, y + (itemHeight - plusMinus.Height) / 2, half, plusMinus.Height),
							new Rectangle(node.expanded ? half : 0, 0, half, plusMinus.Height), GraphicsUnit.Pixel);
					}
					else
					{
						e.Graphics.DrawRectangle(SystemPens.ControlDark, glyph);
						e.Graphics.DrawLine(SystemPens.ControlText, glyph.X + 2, glyph.Y + 4, glyph.X + 6, glyph.Y + 4);
						if (!node.expanded)
							e.Graphics.DrawLine(SystemPens.ControlText, glyph.X + 4, glyph.Y + 2, glyph.X + 4, glyph.Y + 6);
					}
				}
				if (ImageList != null && node.ImageIndex >= 0 && node.ImageIndex < ImageList.Images.Count)
				{
					Size size = ImageList.ImageSize;
					e.Graphics.DrawImage(ImageList.Images[node.ImageIndex], GlyphLeft(node) + 16, y + (itemHeight - size.Height) / 2, size.Width, size.Height);
				}
				TextRenderer.DrawText(e.Graphics, text, Font, new Rectangle(textLeft, y, Math.Max(0, ClientSize.Width - textLeft), itemHeight), fore,
					TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			}
			base.OnPaint(e);
		}
	}
}
