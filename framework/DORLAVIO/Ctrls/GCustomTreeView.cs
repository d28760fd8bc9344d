using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DORLAVIO.Ctrls
{
	/// <summary>
	/// A tree whose nodes are controls (GCustomTreeNode) stacked top to bottom, children under an
	/// expanded parent; nodes are selected one or, with MultiExtended, several at a time.
	/// </summary>
	public class GCustomTreeView : GScrollableControl
	{
		private readonly GCustomTreeNodeCollection nodes;
		private GCustomTreeNode selectedNode;
		private int updating;

		public event EventHandler SelectedNodeChanged;
		public event GCustomTreeViewEventHandler AfterExpand;
		public event GCustomTreeViewEventHandler AfterCollapse;
		public event GControlEventHandler DragStart;

		public GCustomTreeView()
		{
			nodes = new GCustomTreeNodeCollection(this, null);
			SetStyle(ControlStyles.Selectable, true);
			AutoScroll = true;
		}

		[Browsable(false)]
		public GCustomTreeNodeCollection Nodes
		{
			get { return nodes; }
		}

		[DefaultValue(SelectionMode.One)]
		public SelectionMode SelectionMode { get; set; } = SelectionMode.One;

		/// <summary>How far each level of children is moved right.</summary>
		[DefaultValue(12)]
		public int Indent { get; set; } = 12;

		[Browsable(false)]
		public GCustomTreeNode SelectedNode
		{
			get { return selectedNode; }
			set { Select(value == null ? new GCustomTreeNode[0] : new[] { value }, value); }
		}

		public override bool Pressable
		{
			get { return true; }
		}

		public void BeginUpdate()
		{
			updating++;
			SuspendLayout();
		}

		public void EndUpdate()
		{
			ResumeLayout(false);
			if (updating > 0 && --updating == 0)
				LayoutNodes();
		}

		/// <summary>The node shown at a client point, or null.</summary>
		public GCustomTreeNode GetNodeAt(Point point)
		{
			foreach (GControl control in GControls)
			{
				GCustomTreeNode node = control as GCustomTreeNode;
				if (node != null && node.Visible && node.Bounds.Contains(point))
					return node;
			}
			return null;
		}

		/// <summary>Makes exactly the given nodes selected; current becomes SelectedNode.</summary>
		private void Select(ICollection<GCustomTreeNode> select, GCustomTreeNode current)
		{
			HashSet<GCustomTreeNode> wanted = new HashSet<GCustomTreeNode>(select);
			foreach (GControl control in GControls)
			{
				GCustomTreeNode node = control as GCustomTreeNode;
				if (node != null && node.IsSelected != wanted.Contains(node))
					node.SetSelected(!node.IsSelected);
			}
			if (current != null)
				ScrollControlIntoView(current);
			if (selectedNode != current)
			{
				selectedNode = current;
				SelectedNodeChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		internal void SetNodeSelected(GCustomTreeNode node, bool value)
		{
			List<GCustomTreeNode> selected = SelectedNodes();
			if (value && SelectionMode != SelectionMode.MultiExtended && SelectionMode != SelectionMode.MultiSimple)
				selected.Clear();
			if (value)
				selected.Add(node);
			else
				selected.Remove(node);
			Select(selected, value ? node : (selectedNode == node ? (selected.Count > 0 ? selected[0] : null) : selectedNode));
		}

		private List<GCustomTreeNode> SelectedNodes()
		{
			List<GCustomTreeNode> selected = new List<GCustomTreeNode>();
			foreach (GControl control in GControls)
			{
				GCustomTreeNode node = control as GCustomTreeNode;
				if (node != null && node.IsSelected)
					selected.Add(node);
			}
			return selected;
		}

		internal void OnNodeMouseDown(GCustomTreeNode node, MouseEventArgs e)
		{
			Focus();
			bool multi = SelectionMode == SelectionMode.MultiExtended || SelectionMode == SelectionMode.MultiSimple;
			if (multi && (ModifierKeys & Keys.Control) != 0)
				SetNodeSelected(node, !node.IsSelected);
			else if (!(node.IsSelected && e.Button == MouseButtons.Right))
				SelectedNode = node;
			Point p = PointToClient(node.PointToScreen(e.Location));
			OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta));
		}

		internal void OnNodeDoubleClick(GCustomTreeNode node, MouseEventArgs e)
		{
			Point p = PointToClient(node.PointToScreen(e.Location));
			OnMouseDoubleClick(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta));
		}

		internal void OnNodeDragStart(GCustomTreeNode node)
		{
			DragStart?.Invoke(this, new GControlEventArgs(node));
		}

		internal void OnNodeExpanded(GCustomTreeNode node, bool expanded)
		{
			LayoutNodes();
			if (expanded)
				AfterExpand?.Invoke(this, new GCustomTreeViewEventArgs(node));
			else
				AfterCollapse?.Invoke(this, new GCustomTreeViewEventArgs(node));
		}

		internal void AddNodeControls(GCustomTreeNode node)
		{
			BeginUpdate();
			GControls.Add(node);
			foreach (GCustomTreeNode child in node.Nodes)
				AddNodeControls(child);
			EndUpdate();
		}

		internal void RemoveNodeControls(GCustomTreeNode node)
		{
			BeginUpdate();
			foreach (GCustomTreeNode child in node.Nodes)
				RemoveNodeControls(child);
			bool wasSelected = node.IsSelected;
			if (wasSelected)
				node.SetSelected(false);
			GControls.Remove(node);
			if (selectedNode == node)
			{
				List<GCustomTreeNode> rest = SelectedNodes();
				selectedNode = rest.Count > 0 ? rest[0] : null;
				SelectedNodeChanged?.Invoke(this, EventArgs.Empty);
			}
			EndUpdate();
		}

		protected internal override void OnGControlsChanged()
		{
			base.OnGControlsChanged();
			LayoutNodes();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			LayoutNodes();
		}

		/// <summary>Stacks the nodes whose parents are all expanded; hides the others.</summary>
		private void LayoutNodes()
		{
			if (updating > 0)
				return;
			SuspendLayout();
			int y = 0;
			Point scroll = AutoScrollPosition;
			foreach (GCustomTreeNode node in nodes)
				y = Place(node, 0, y, true, scroll);
			AutoScrollMinSize = new Size(0, y);
			ResumeLayout(false);
		}

		private int Place(GCustomTreeNode node, int level, int y, bool shown, Point scroll)
		{
			if (shown)
			{
				int x = level * Indent;
				node.Bounds = new Rectangle(x + scroll.X, y + scroll.Y, Math.Max(0, ClientSize.Width - x), node.Height);
				y += node.Height;
			}
			node.Visible = shown;
			foreach (GCustomTreeNode child in node.Nodes)
				y = Place(child, level + 1, y, shown && node.IsExpanded, scroll);
			return y;
		}
	}
}
