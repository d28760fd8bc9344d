using System;

namespace DORLAVIO.Ctrls
{
	/// <summary>
	/// A node's label edit starts or ends. Label is the typed text (null when the edit was
	/// cancelled); a handler may change it or set CancelEdit.
	/// </summary>
	public class GCustomTreeNodeLabelEditEventArgs : EventArgs
	{
		public GCustomTreeNodeLabelEditEventArgs(GCustomTreeNode node, string label)
		{
			Node = node;
			Label = label;
		}

		public GCustomTreeNode Node { get; private set; }

		public string Label { get; set; }

		public bool CancelEdit { get; set; }
	}
}
