using System.ComponentModel;

namespace DORLAVIO.Ctrls
{
	public delegate void GTreeViewCancelEventHandler(object sender, GTreeViewCancelEventArgs e);

	/// <summary>A node of a GTreeView is about to expand or collapse; Cancel stops it.</summary>
	public class GTreeViewCancelEventArgs : CancelEventArgs
	{
		public GTreeViewCancelEventArgs(GTreeNode node)
		{
			Node = node;
		}

		public GTreeNode Node { get; private set; }
	}
}
