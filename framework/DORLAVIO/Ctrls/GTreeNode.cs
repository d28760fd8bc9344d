using System.ComponentModel;
using System.Text;

namespace DORLAVIO.Ctrls
{
	/// <summary>A node of a GTreeView: text, image index and child nodes.</summary>
	public class GTreeNode
	{
		private readonly GTreeNodeCollection nodes;
		private GTreeNode parent;
		private GTreeView rootTree;
		private string text = string.Empty;
		private int imageIndex = -1;
		private bool hasChildren;
		private bool enabled = true;
		internal bool expanded;

		public GTreeNode()
		{
			nodes = new GTreeNodeCollection(null, this);
		}

		public GTreeNode(string text)
			: this()
		{
			this.text = text ?? string.Empty;
		}

		public string Text
		{
			get { return text; }
			set { text = value ?? string.Empty; TreeView?.Invalidate(); }
		}

		public string Name { get; set; } = string.Empty;

		public object Tag { get; set; }

		[DefaultValue(-1)]
		public int ImageIndex
		{
			get { return imageIndex; }
			set { imageIndex = value; TreeView?.Invalidate(); }
		}

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; TreeView?.Invalidate(); }
		}

		/// <summary>Shows the expand mark before the children are loaded.</summary>
		public bool HasChildren
		{
			get { return hasChildren || nodes.Count > 0; }
			set { hasChildren = value; TreeView?.Invalidate(); }
		}

		public GTreeNodeCollection Nodes
		{
			get { return nodes; }
		}

		public GTreeNode Parent
		{
			get { return parent; }
		}

		public GTreeNode ParentNode
		{
			get { return parent; }
		}

		public GTreeView TreeView
		{
			get { return parent != null ? parent.TreeView : rootTree; }
		}

		public int Level
		{
			get { return parent == null ? 0 : parent.Level + 1; }
		}

		public bool IsExpanded
		{
			get { return expanded; }
		}

		/// <summary>The mouse is over the node.</summary>
		public bool Hot
		{
			get { return TreeView != null && TreeView.HotNode == this; }
		}

		public bool IsSelected
		{
			get { return TreeView != null && TreeView.SelectedNode == this; }
			set
			{
				if (TreeView != null && value)
					TreeView.SelectedNode = this;
			}
		}

		/// <summary>The node's and its parents' texts joined by backslashes.</summary>
		public string FullPath
		{
			get
			{
				StringBuilder path = new StringBuilder(text);
				for (GTreeNode p = parent; p != null; p = p.parent)
					path.Insert(0, p.text + "\\");
				return path.ToString();
			}
		}

		public GTreeNode PrevNode
		{
			get
			{
				GTreeNodeCollection siblings = Siblings;
				int index = siblings == null ? -1 : siblings.IndexOf(this);
				return index > 0 ? siblings[index - 1] : null;
			}
		}

		public GTreeNode NextNode
		{
			get
			{
				GTreeNodeCollection siblings = Siblings;
				int index = siblings == null ? -1 : siblings.IndexOf(this);
				return index >= 0 && index + 1 < siblings.Count ? siblings[index + 1] : null;
			}
		}

		private GTreeNodeCollection Siblings
		{
			get { return parent != null ? parent.nodes : rootTree != null ? rootTree.Nodes : null; }
		}

		internal void SetParent(GTreeNode parent, GTreeView rootTree)
		{
			this.parent = parent;
			this.rootTree = rootTree;
		}

		public void Expand()
		{
			if (TreeView != null)
				TreeView.SetExpanded(this, true);
			else
				expanded = true;
		}

		public void Collapse()
		{
			if (TreeView != null)
				TreeView.SetExpanded(this, false);
			else
				expanded = false;
		}

		/// <summary>Takes the node out of its parent.</summary>
		public void Remove()
		{
			Siblings?.Remove(this);
		}

		/// <summary>Edits the node's text in place in its tree.</summary>
		public void BeginEdit()
		{
			TreeView?.BeginEdit(this);
		}

		public void EndEdit(bool cancel)
		{
			TreeView?.EndEdit(cancel);
		}
	}
}
