using System;

namespace ZALRELIN.Device
{
	/// <summary>An item's changes were accepted (Commit true) or rejected.</summary>
	public class DataItemCommitEventArgs : EventArgs
	{
		public DataItemCommitEventArgs(IDataItem item, bool commit)
		{
			this.Item = item;
			this.Commit = commit;
		}

		public IDataItem Item { get; private set; }

		public bool Commit { get; private set; }
	}
}
