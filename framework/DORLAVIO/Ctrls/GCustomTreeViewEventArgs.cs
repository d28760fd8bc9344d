using System;

namespace DORLAVIO.Ctrls
{
	public delegate void GCustomTreeViewEventHandler(object sender, GCustomTreeViewEventArgs e);

	/// <summary>A node of a GCustomTreeView expanded or collapsed.</summary>
	public class GCustomTreeViewEventArgs : EventArgs
	{
		public GCustomTreeViewEventArgs(GCustomTreeNode node)
		{
			Node = node;
		}

		public GCustomTreeNode Node { get; private set; }
	}
}
