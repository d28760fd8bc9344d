/*
 * Deletes chosen Safari cookies from a device backup. The caller passes a collection of
 * IBrowserCookie items. OnWork parses the backup's binary cookie file, marks each page whose URL
 * equals a chosen item's URL, deletes the marked pages through CookiesParse, then updates the
 * backup's mbdb manifest for the file. Progress is reported as 50 after parsing and 80 before the
 * deletion, with a per-item step in between.
 */
namespace ZALRELIN.Device.DataEraser.PrivateData.Safari
{
	using System;
	using System.Collections;
	using System.IO;
	using ZALRELIN.Common;
	using ZALRELIN.Device.DataEraser.Common;
	internal class DeleteCookiesTask : AsyncTask
	{
		private CookiesManager owner;
		/// <summary>
		/// Cookies to delete; each element must be an IBrowserCookie, because the foreach casts to
		/// it.
		/// </summary>
		private ICollection checkDeletedList;
		private string cookiePath;

		public DeleteCookiesTask(CookiesManager owner, ICollection checkDeletedList, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
		{
			this.owner = owner;
			this.checkDeletedList = checkDeletedList;
		}

        /// <summary>
        /// Returns false on cancellation or on an exception; otherwise it returns the manifest
        /// update's result.
        /// </summary>
        protected override bool OnWork(object userstate)
        {
            Loger.WriteLine("DeleteLoadCookiesTask start", LogLevel.Debug);
            try
            {
                this.GetCookieDBPath();
                CookiesParse cookieParse = new CookiesParse(this.cookiePath);
                cookieParse.ReadBinaryCookieFile();
                base.OnProgress(50);
                double perProgress = this.GetPerProgress();
                foreach (IBrowserCookie item in this.checkDeletedList)
                {
                    base.OnStepChanged(perProgress);
                    // Cancellation returns before DeletePageCookie, so nothing is written for a
                    // cancelled run.
                    if (base.IsCancelled)
                    {
                        return false;
                    }
                    // URLs are compared with exact, case-sensitive string equality, and only the
                    // first page with a matching URL is marked. A chosen item that matches no page
                    // is ignored.
                    foreach (CookiePageModel cpm in cookieParse.CookieItem.CookiePageList)
                    {
                        if (cpm.PageUrl == item.PageUrl)
                        {
                            cpm.IsChecked = true;
                            break;
                        }
                    }
                }
               
                base.OnProgress(80);
                cookieParse.DeletePageCookie(cookieParse.CookieItem);
                return MbdbFileHelper.UpdateMbdbFile(this.owner.Owner.BackupDirectoryInfo.FullName, this.owner.Owner.Version, Path.GetFileName(this.cookiePath), this.cookiePath);
            }
            catch (Exception ex)
            {
                this.ErrorText = ex.Message;
                Loger.WriteLine("DeleteLoadCookiesTask failed: ", ex);
                return false;
            }
        }

		private void GetCookieDBPath()
		{
			this.cookiePath = this.owner.Owner.BackupDirectoryInfo.BrowserCookieDBFullPath;
			if (!File.Exists(this.cookiePath))
			{
				this.cookiePath = this.owner.Owner.BackupDirectoryInfo.GetBackupFilePath("73cc151cf72ab084481d434cca7e7cd4ed28d689");
			}
		}

		/// <summary>
		/// Step size per selected item is 1 divided by the count, e.g. 4 items give 0.25 each; a
		/// null or empty list gives 1.0.
		/// </summary>
		private double GetPerProgress()
		{
			double perStep = 1.0;
			if (this.checkDeletedList != null && this.checkDeletedList.Count > 0)
			{
				perStep = 1.0 / (double)this.checkDeletedList.Count;
			}
			return perStep;
		}
	}
}
