using System;
using System.Collections;

namespace ZALRELIN.Device
{
	/// <summary>One page of items read by a paged load or search.</summary>
	public class SyncPageReadEventArgs : EventArgs
	{
		public SyncPageReadEventArgs(IList items)
		{
			this.Items = items;
		}

		public IList Items { get; private set; }
	}
}
