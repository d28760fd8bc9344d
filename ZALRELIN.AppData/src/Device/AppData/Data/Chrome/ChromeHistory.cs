/*
 * Wraps one Chrome history record as a list item tied to its manager. The public constructor
 * builds a new entry from title, URL and visit time, while the internal one wraps a record the
 * loader has already filled.
 */
using System;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.Base;
using System.Runtime.Versioning;
using System.Runtime.CompilerServices;

namespace ZALRELIN.Device.AppData.Data.Chrome
{
	[Serializable]
	public class ChromeHistory : BaseBrowserHistory<BaseBrowserHistoryRecord>, IBrowserHistory, IRenamableTitledObject, ITitledObject, IDataItem, IRecoveryDataItem, IIntIdKeyDataItem, IMobileItemSync, IThumbnailMedia, IRWIntIdKeyDataItem
	{
		public ChromeHistory(ChromeHistoryManager owner, string title, string url, DateTime visitTime)
		{
			this.owner = owner;
			base.Record.title = title;
			base.Record.url = url;
			base.Record.visittime = visitTime;
			base.Record.visitcount = 1;
		}

		internal ChromeHistory(ChromeHistoryManager owner, BaseBrowserHistoryRecord record) : base(record)
		{
			this.owner = owner;
		}

		/// <summary>
		/// The explicit setter forwards to the base Id, so code holding only the interface can
		/// assign ids.
		/// </summary>
		int IRWIntIdKeyDataItem.Id
		{
			set
			{
				base.Id = value;
			}
		}

		private readonly ChromeHistoryManager owner;
	}
}
