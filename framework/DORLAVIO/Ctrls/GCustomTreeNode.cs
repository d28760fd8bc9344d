using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Engine;

namespace DORLAVIO.Ctrls
{
	/// <summary>
	/// A node of a GCustomTreeView that is itself a control holding G controls; it has child
	/// nodes, expands, and edits its label in place (BeginEdit / EndEdit).
	/// </summary>
	public class GCustomTreeNode : GScrollableControl
	{
		private readonly GCustomTreeNodeCollection nodes;
		private GCustomTreeNode parentNode;
		private GCustomTreeView rootTree;
		private bool selected;
		private bool expanded;
		private GTextBox editor;
		private bool leftDown;
		private bool dragStarted;
		private Point downPoint;

		public event EventHandler CancelMode;

		public GCustomTreeNode()
		{
			nodes = new GCustomTreeNodeCollection(null, this);
			SetStyle(ControlStyles.Selectable, false);
			AutoScroll = false;
			ScrollBars = GScrollBars.None;
		}

		[Browsable(false)]
		public GCustomTreeNodeCollection Nodes
		{
			get { return nodes; }
		}

		[Browsable(false)]
		public GCustomTreeNode ParentNode
		{
			get { return parentNode; }
		}

		[Browsable(false)]
		public GCustomTreeView TreeView
		{
			get { return parentNode != null ? parentNode.TreeView : rootTree; }
		}

		[Browsable(false)]
		public int Level
		{
			get { return parentNode == null ? 0 : parentNode.Level + 1; }
		}

		[Browsable(false)]
		public GCustomTreeNode PrevNode
		{
			get
			{
				GCustomTreeNodeCollection siblings = Siblings;
				int index = siblings == null ? -1 : siblings.IndexOf(this);
				return index > 0 ? siblings[index - 1] : null;
			}
		}

		[Browsable(false)]
		public GCustomTreeNode NextNode
		{
			get
			{
				GCustomTreeNodeCollection siblings = Siblings;
				int index = siblings == null ? -1 : siblings.IndexOf(this);
				return index >= 0 && index + 1 < siblings.Count ? siblings[index + 1] : null;
			}
		}

		private GCustomTreeNodeCollection Siblings
		{
			get { return parentNode != null ? parentNode.nodes : rootTree != null ? rootTree.Nodes : null; }
		}

		[Browsable(false)]
		public bool IsSelected
		{
			get { return selected; }
			set
			{
				if (TreeView != null)
					TreeView.SetNodeSelected(this, value);
				else if (selected != value)
					SetSelected(value);
			}
		}

		[Browsable(false)]
		public bool IsExpanded
		{
			get { return expanded; }
			set
			{
				if (value)
					Expand();
				else
					Collapse();
			}
		}

		[Browsable(false)]
		public bool HasChildren
		{
			get { return nodes.Count > 0; }
		}

		/// <summary>Shows the expand mark when the node has children.</summary>
		[DefaultValue(true)]
		public bool PlusIconVisible { get; set; } = true;

		/// <summary>A click on the node expands it.</summary>
		[DefaultValue(true)]
		public bool ClickExpand { get; set; } = true;

		[Browsable(false)]
		public bool IsEditing
		{
			get { return editor != null; }
		}

		public override bool Pressable
		{
			get { return true; }
		}

		internal void SetParentNode(GCustomTreeNode parent, GCustomTreeView tree)
		{
			parentNode = parent;
			rootTree = tree;
		}

		internal void SetSelected(bool value)
		{
			selected = value;
			Invalidate();
			OnSelectedChanged(EventArgs.Empty);
		}

		protected virtual void OnSelectedChanged(EventArgs e)
		{
		}

		public void Expand()
		{
			SetExpanded(true);
		}

		public void Collapse()
		{
			SetExpanded(false);
		}

		private void SetExpanded(bool value)
		{
			if (expanded == value)
				return;
			expanded = value;
			Invalidate();
			TreeView?.OnNodeExpanded(this, value);
		}

		/// <summary>Takes the node out of its parent.</summary>
		public void Remove()
		{
			Siblings?.Remove(this);
		}

		public bool BeginEdit()
		{
			return BeginEdit(Text);
		}

		/// <summary>Opens the label editor holding newText; false when OnBeforeLabelEdit cancels.</summary>
		public bool BeginEdit(string newText)
		{
			if (editor != null)
				return false;
			GCustomTreeNodeLabelEditEventArgs args = new GCustomTreeNodeLabelEditEventArgs(this, newText);
			OnBeforeLabelEdit(args);
			if (args.CancelEdit)
				return false;
			editor = new GTextBox();
			editor.Text = newText;
			GControls.Add(editor);
			InitLabelEditor(editor);
			editor.BringToFront();
			editor.KeyDown += delegate (object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
				{
					e.Handled = true;
					EndEdit(e.KeyCode == Keys.Escape);
				}
			};
			editor.Leave += delegate { EndEdit(false); };
			editor.Focus();
			editor.SelectAll();
			return true;
		}

		/// <summary>Closes the label editor; Label is the typed text, or null when cancelled.</summary>
		public void EndEdit(bool isCancel)
		{
			GTextBox box = editor;
			if (box == null)
				return;
			editor = null;
			GCustomTreeNodeLabelEditEventArgs args = new GCustomTreeNodeLabelEditEventArgs(this, isCancel ? null : box.Text);
			args.CancelEdit = isCancel;
			GControls.Remove(box);
			box.Dispose();
			if (isCancel)
				OnCancelMode(EventArgs.Empty);
			OnAfterLabelEdit(args);
		}

		/// <summary>Places the editor; by default over the whole node.</summary>
		protected virtual void InitLabelEditor(GTextBox editor)
		{
			editor.Font = Font;
			editor.Bounds = new Rectangle(4, Math.Max(0, (Height - editor.Height) / 2), Math.Max(10, Width - 8), editor.Height);
		}

		protected virtual void OnBeforeLabelEdit(GCustomTreeNodeLabelEditEventArgs e)
		{
		}

		protected virtual void OnAfterLabelEdit(GCustomTreeNodeLabelEditEventArgs e)
		{
		}

		protected virtual void OnCancelMode(EventArgs e)
		{
			CancelMode?.Invoke(this, e);
		}

		private Rectangle PlusIconBounds
		{
			get { return new Rectangle(2, (Height - 9) / 2, 9, 9); }
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			Hook(e.Control);
		}

		/// <summary>Mouse actions on the node's children count as actions on the node.</summary>
		private void Hook(Control child)
		{
			child.MouseDown += delegate (object sender, MouseEventArgs e) { Forward(sender, e, OnMouseDown); };
			child.MouseMove += delegate (object sender, MouseEventArgs e) { Forward(sender, e, OnMouseMove); };
			child.MouseUp += delegate (object sender, MouseEventArgs e) { Forward(sender, e, OnMouseUp); };
			child.MouseDoubleClick += delegate (object sender, MouseEventArgs e) { Forward(sender, e, OnMouseDoubleClick); };
			child.ControlAdded += delegate (object sender, ControlEventArgs e) { Hook(e.Control); };
			foreach (Control c in child.Controls)
				Hook(c);
		}

		private void Forward(object sender, MouseEventArgs e, Action<MouseEventArgs> handler)
		{
			for (Control p = (Control)sender; p != null && p != this; p = p.Parent)
				if (p == editor)
					return;
			Point point = PointToClient(((Control)sender).PointToScreen(e.Location));
			handler(new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta));
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			leftDown = e.Button == MouseButtons.Left;
			dragStarted = false;
			downPoint = e.Location;
			base.OnMouseDown(e);
			if (editor != null)
				return;
			if (leftDown && HasChildren && PlusIconVisible && PlusIconBounds.Contains(e.Location))
				SetExpanded(!expanded);
			else if (leftDown && ClickExpand && HasChildren)
				Expand();
			TreeView?.OnNodeMouseDown(this, e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Size drag = SystemInformation.DragSize;
			if (leftDown && !dragStarted && TreeView != null
				&& (Math.Abs(e.X - downPoint.X) > drag.Width || Math.Abs(e.Y - downPoint.Y) > drag.Height))
			{
				dragStarted = true;
				TreeView.OnNodeDragStart(this);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			leftDown = false;
			base.OnMouseUp(e);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			TreeView?.OnNodeDoubleClick(this, e);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			if (SkinEngine.GetSkinImage(BackgroundSkin) == null && (selected || Hot))
			{
				using (SolidBrush brush = new SolidBrush(selected ? Color.FromArgb(220, 235, 252) : Color.FromArgb(240, 245, 250)))
					e.Graphics.FillRectangle(brush, ClientRectangle);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (HasChildren && PlusIconVisible)
			{
				Rectangle glyph = PlusIconBounds;
				e.Graphics.DrawRectangle(SystemPens.ControlDark, glyph);
				e.Graphics.DrawLine(SystemPens.ControlText, glyph.X + 2, glyph.Y + 4, glyph.X + 6, glyph.Y + 4);
				if (!expanded)
					e.Graphics.DrawLine(SystemPens.ControlText, glyph.X + 4, glyph.Y + 2, glyph.X + 4, glyph.Y + 6);
			}
			if (Text.Length > 0)
				TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(16, 0, Math.Max(0, Width - 16), Height), ForeColor,
					TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			base.OnPaint(e);
		}
	}
}
