using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DORLAVIO.Ctrls
{
	/// <summary>The child nodes of a GTreeView or of a GTreeNode.</summary>
	public class GTreeNodeCollection : Collection<GTreeNode>
	{
		private readonly GTreeView tree;
		private readonly GTreeNode owner;
		private readonly List<GTreeNode> list;

		internal GTreeNodeCollection(GTreeView tree, GTreeNode owner)
			: this(tree, owner, new List<GTreeNode>())
		{
		}

		private GTreeNodeCollection(GTreeView tree, GTreeNode owner, List<GTreeNode> list)
			: base(list)
		{
			this.tree = tree;
			this.owner = owner;
			this.list = list;
		}

		private GTreeView Tree
		{
			get { return owner != null ? owner.TreeView : tree; }
		}

		public void AddRange(GTreeNode[] nodes)
		{
			foreach (GTreeNode node in nodes)
				Add(node);
		}

		/// <summary>Orders the nodes by their Text, or as they compare themselves.</summary>
		public void Sort()
		{
			list.Sort((x, y) => x is IComparable ? ((IComparable)x).CompareTo(y) : string.Compare(x.Text, y.Text, StringComparison.CurrentCulture));
			Tree?.OnNodesChanged();
		}

		protected override void InsertItem(int index, GTreeNode item)
		{
			item.Remove();
			base.InsertItem(index, item);
			item.SetParent(owner, owner == null ? tree : null);
			Tree?.OnNodesChanged();
		}

		protected override void RemoveItem(int index)
		{
			GTreeNode item = this[index];
			GTreeView view = Tree;
			base.RemoveItem(index);
			view?.OnNodeRemoved(item);
			item.SetParent(null, null);
			view?.OnNodesChanged();
		}

		protected override void ClearItems()
		{
			GTreeView view = Tree;
			GTreeNode[] items = list.ToArray();
			base.ClearItems();
			foreach (GTreeNode item in items)
			{
				view?.OnNodeRemoved(item);
				item.SetParent(null, null);
			}
			view?.OnNodesChanged();
		}

		protected override void SetItem(int index, GTreeNode item)
		{
			RemoveAt(index);
			Insert(index, item);
		}
	}
}
