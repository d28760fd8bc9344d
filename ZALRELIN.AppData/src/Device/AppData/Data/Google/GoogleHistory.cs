/*
 * Wraps a Google history record as a browser history item and adds read access to the record's
 * source kinds and saved-page details. The public constructor starts a new entry with visit count
 * 1, while the internal one wraps a record built elsewhere.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using ZALRELIN.Device;
using ZALRELIN.Device.Base;
using System.Runtime.Versioning;
using System.Runtime.CompilerServices;

namespace ZALRELIN.Device.AppData.Data.Google
{
	[Serializable]
	public class GoogleHistory : BaseBrowserHistory<GoogleHistoryRecord>, IBrowserHistory, IRenamableTitledObject, ITitledObject, IDataItem, IRecoveryDataItem, IIntIdKeyDataItem, IMobileItemSync, IThumbnailMedia, IRWIntIdKeyDataItem
	{
		public GoogleHistorySourceKinds SourceKinds
		{
			get
			{
				return base.Record.sourceKinds;
			}
		}

		public GoogleSavedPageInfo SavedPage
		{
			get
			{
				return base.Record.savedPage;
			}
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

		public GoogleHistory(GoogleHistoryManager owner, string title, string url, DateTime visitTime)
		{
			this.owner = owner;
			base.Record.title = title;
			base.Record.url = url;
			base.Record.visittime = visitTime;
			base.Record.visitcount = 1;
		}

		internal GoogleHistory(GoogleHistoryManager owner, GoogleHistoryRecord @record) : base(@record)
		{
			this.owner = owner;
		}

		private readonly GoogleHistoryManager owner;
	}
}
