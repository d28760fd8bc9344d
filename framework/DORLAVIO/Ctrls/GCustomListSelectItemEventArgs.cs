using System;

namespace DORLAVIO.Ctrls
{
	public delegate void GCustomListSelectItemHandler(object sender, GCustomListSelectItemEventArgs e);

	/// <summary>An item of a list became selected (NewState true) or unselected.</summary>
	public class GCustomListSelectItemEventArgs : EventArgs
	{
		public GCustomListSelectItemEventArgs(int index, GCustomListViewItem item, bool newState)
		{
			Index = index;
			Item = item;
			NewState = newState;
		}

		public int Index { get; private set; }

		public GCustomListViewItem Item { get; private set; }

		public bool NewState { get; private set; }
	}
}
