/*
 * Erases every Safari cookie in a device backup. OnWork finds the binary cookie file, parses it,
 * marks every cookie page and deletes the pages through CookiesParse. It then passes the file's
 * name and path to MbdbFileHelper.UpdateMbdbFile, together with the backup folder and version.
 */
using System;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Device.DataEraser.Common;

namespace ZALRELIN.Device.DataEraser.PrivateData.Safari
{
	internal class ClearCookiesTask : AsyncTask
	{
		private CookiesManager owner;
		/// <summary>
		/// Set by GetCookieDBPath, which must run before CookiesParse is created.
		/// </summary>
		private string cookiePath;

		public ClearCookiesTask(CookiesManager owner, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
		{
			this.owner = owner;
		}
        /// <summary>
        /// Returns the manifest update's result; any exception sets ErrorText and returns false.
        /// </summary>
        protected override bool OnWork(object usestate)
        {
            Loger.WriteLine("ClearLoadCookiesTask start", LogLevel.Debug);
            try
            {
                this.GetCookieDBPath();
                CookiesParse cookieParse = new CookiesParse(this.cookiePath);
                cookieParse.ReadBinaryCookieFile();
                base.OnProgress(50);
                // Every page is marked, so DeletePageCookie removes all cookies in the file.
                for (int i = cookieParse.CookieItem.CookiePageList.Count - 1; i >= 0; i--)
                {
                    cookieParse.CookieItem.CookiePageList[i].IsChecked = true;
                }
                
                cookieParse.DeletePageCookie(cookieParse.CookieItem);
                return MbdbFileHelper.UpdateMbdbFile(this.owner.Owner.BackupDirectoryInfo.FullName, this.owner.Owner.Version, Path.GetFileName(this.cookiePath), this.cookiePath);
            }
            catch (Exception ex)
            {
                this.ErrorText = ex.Message;
                Loger.WriteLine("ClearLoadCookiesTask failed :", ex);
                return false;
            }
        }

		/// <summary>
		/// Uses the backup's browser cookie path, falling back to a backup file looked up by a
		/// fixed key when no file exists there. The fallback path is not checked for existence.
		/// </summary>
		private void GetCookieDBPath()
		{
			this.cookiePath = this.owner.Owner.BackupDirectoryInfo.BrowserCookieDBFullPath;
			if (!File.Exists(this.cookiePath))
			{
				this.cookiePath = this.owner.Owner.BackupDirectoryInfo.GetBackupFilePath("73cc151cf72ab084481d434cca7e7cd4ed28d689");
			}
		}
	}
}
