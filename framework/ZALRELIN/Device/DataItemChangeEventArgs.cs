using System;

namespace ZALRELIN.Device
{
	/// <summary>An item of a data list was added, removed, modified, or the list was cleared.</summary>
	public class DataItemChangeEventArgs : EventArgs
	{
		public DataItemChangeEventArgs(DataItemAction action, IDataItem item)
		{
			this.Action = action;
			this.Item = item;
		}

		public DataItemAction Action { get; private set; }

		public IDataItem Item { get; private set; }
	}
}
