using System;

namespace DORLAVIO.Ctrls
{
	public delegate void GCustomListItemCheckEventHandler(object sender, GCustomListItemCheckEventArgs e);

	/// <summary>An item of a list was checked or unchecked.</summary>
	public class GCustomListItemCheckEventArgs : EventArgs
	{
		public GCustomListItemCheckEventArgs(GCustomListViewItem item)
		{
			Item = item;
		}

		public GCustomListViewItem Item { get; private set; }
	}
}
