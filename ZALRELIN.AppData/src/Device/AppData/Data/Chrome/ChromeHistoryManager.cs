/*
 * Ties a source path to one Chrome history list and exposes loading through it. The load task
 * reads SourcePath when it runs, so UpdateSourcePath takes effect on the next load. GetLoadTask
 * returns the list's load task unstarted, with the same pre-processing, load-all settings that
 * Load uses.
 */
using System;
using System.Data.SQLite;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using ZALRELIN.Device;
using ZALRELIN.Device.Base;
using System.Runtime.Versioning;
using System.Runtime.CompilerServices;

namespace ZALRELIN.Device.AppData.Data.Chrome
{
	public class ChromeHistoryManager : IChromeHistoryManager, IBrowserHistoryManager, IMobileResManager, IDisposable
	{
		/// <summary>
		/// The list is created here and keeps this manager as its owner.
		/// </summary>
		public ChromeHistoryManager(string sourcePath)
		{
			this.sourcePath = sourcePath;
			this.histories = new ChromeHistoryList(this);
		}

		public ChromeHistoryList Histories
		{
			get
			{
				return this.histories;
			}
		}

		IBrowserHistoryList IBrowserHistoryManager.Histories
		{
			get
			{
				return this.histories;
			}
		}

		public string SourcePath
		{
			get
			{
				return this.sourcePath;
			}
		}

		public void UpdateSourcePath(string sourcePath)
		{
			this.sourcePath = sourcePath;
		}

		public IAsyncTask Load(SyncCompletedHandler completed, object userState)
		{
			return this.histories.Load(completed, userState);
		}

		internal AsyncTask GetLoadTask(SyncCompletedHandler completed, object userState)
		{
			return this.histories.GetLoadTask(SyncLoadKind.PreProcessingLoad, MobileResLoadWay.LoadAll, completed, userState);
		}

		public void Dispose()
		{
		}

		private readonly ChromeHistoryList histories;

		private string sourcePath;
	}
}
