using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DORLAVIO.Ctrls
{
	/// <summary>The child nodes of a GCustomTreeView or of a GCustomTreeNode.</summary>
	public class GCustomTreeNodeCollection : Collection<GCustomTreeNode>
	{
		private readonly GCustomTreeView tree;
		private readonly GCustomTreeNode owner;

		internal GCustomTreeNodeCollection(GCustomTreeView tree, GCustomTreeNode owner)
		{
			this.tree = tree;
			this.owner = owner;
		}

		private GCustomTreeView Tree
		{
			get { return owner != null ? owner.TreeView : tree; }
		}

		protected override void InsertItem(int index, GCustomTreeNode item)
		{
			item.Remove();
			base.InsertItem(index, item);
			item.SetParentNode(owner, owner == null ? tree : null);
			Tree?.AddNodeControls(item);
		}

		protected override void RemoveItem(int index)
		{
			GCustomTreeNode item = this[index];
			GCustomTreeView view = Tree;
			base.RemoveItem(index);
			view?.RemoveNodeControls(item);
			item.SetParentNode(null, null);
		}

		protected override void ClearItems()
		{
			GCustomTreeView view = Tree;
			List<GCustomTreeNode> items = new List<GCustomTreeNode>(this);
			base.ClearItems();
			view?.BeginUpdate();
			foreach (GCustomTreeNode item in items)
			{
				view?.RemoveNodeControls(item);
				item.SetParentNode(null, null);
			}
			view?.EndUpdate();
		}

		protected override void SetItem(int index, GCustomTreeNode item)
		{
			RemoveAt(index);
			Insert(index, item);
		}
	}
}
