/*
 * Loads the Safari cookie list of a device backup into the owner's BrowserCookieList and fills in
 * page titles from the web. OnWork parses the binary cookie file and adds one CookieInfo for each
 * page with a non-empty URL. It then queues one thread-pool work item per entry, which downloads
 * the site's page and replaces PageTitle with the HTML title. The static cookieCount holds the
 * number of pending downloads. Each work item decrements it once, and OnWork polls it every 20 ms
 * to report progress until it reaches zero.
 */
namespace ZALRELIN.Device.DataEraser.PrivateData.Safari
{
	using System;
	using System.IO;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Threading;
	using ZALRELIN.Common;
	internal class LoadCookiesTask : AsyncTask
	{
		/// <summary>
		/// WebClient whose requests use one timeout, in seconds, for both the response and reading;
		/// the default is 5.
		/// </summary>
		private class CookieWebClient : System.Net.WebClient
		{
			private int timeout = 5;

			public int Timeout
			{
				get
				{
					return this.timeout;
				}
				set
				{
					this.timeout = value;
				}
			}

			protected override System.Net.WebRequest GetWebRequest(Uri address)
			{
				System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)base.GetWebRequest(address);
				httpWebRequest.Timeout = 1000 * this.Timeout;
				httpWebRequest.ReadWriteTimeout = 1000 * this.Timeout;
				return httpWebRequest;
			}
		}

		private CookiesManager owner;
		private string cookiePath;
		/// <summary>
		/// Downloads still pending; it is static, so every instance of this task shares it.
		/// </summary>
		private static long cookieCount;

		public LoadCookiesTask(CookiesManager owner, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
		{
			this.owner = owner;
		}
        /// <summary>
        /// Always returns true. A missing cookie file or an exception is reported only through
        /// ErrorText, and the exception case also sets ErrorCode to 0.
        /// </summary>
        protected override bool OnWork(object userstate)
        {
            Loger.WriteLine("LoadCookiesTask start", LogLevel.Debug);
            try
            {
                this.GetCookieDBPath();
                // Cleared first so that no entries from an earlier run remain, even when the file
                // is missing.
                this.owner.BrowserCookieList.Clear();
                if (File.Exists(this.cookiePath))
                {
                    CookiesParse cookieParse = new CookiesParse(this.cookiePath);
                    cookieParse.ReadBinaryCookieFile();
                    foreach (CookiePageModel cpm in cookieParse.CookieItem.CookiePageList)
                    {
                        if (!string.IsNullOrEmpty(cpm.PageUrl))
                        {
                            // PageName is only an initial title; GetPageTitle later overwrites it,
                            // with an empty string if the download fails.
                            this.owner.BrowserCookieList.Add(new CookieInfo(this.owner) { PageTitle = cpm.PageName, PageUrl = cpm.PageUrl });
                        }
                    }
                    if (this.owner.BrowserCookieList.Count > 0)
                    {
                        long total = this.owner.BrowserCookieList.Count;
                        // The counter is set before any work item is queued, so no decrement can
                        // happen before it.
                        Interlocked.Exchange(ref LoadCookiesTask.cookieCount, total);
                        double perProgress = ((double)100 / total);
                        foreach (CookieInfo item in this.owner.BrowserCookieList)
                        {
                            ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetPageTitle), item);
                        }
                        while (true)
                        {
                            Interlocked.Read(ref LoadCookiesTask.cookieCount);
                            // Progress is the share of finished downloads, rounded up. With 3
                            // entries and 1 done, 33.33 × 1 rounds up to 34. When all are done the
                            // value reaches 100 (clamped if rounding exceeds it) and the loop
                            // exits. There is no other exit, so the loop waits for every work
                            // item.
                            double d = Math.Ceiling(perProgress * (total - LoadCookiesTask.cookieCount));
                            if (d > ((double)100))
                            {
                                d = 100;
                            }
                            base.OnProgress((int)d);
                            if (d == ((double)100))
                            {
                                break;
                            }
                            Thread.Sleep(20);
                        }
                    }
                }
                else
                {
                    this.ErrorText = "No Cookie DB File";
                    Loger.WriteLine(this.ErrorText, LogLevel.Error);
                }
            }
            catch (Exception ex)
            {
                this.ErrorText = ex.Message;
                Loger.WriteLine("LoadCookiesTask failed task : ", ex);
                base.ErrorCode = 0;
            }
            return true;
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
		/// Runs on a thread-pool thread for one CookieInfo. Every exception is caught, so it always
		/// decrements cookieCount exactly once at the end.
		/// </summary>
		private void GetPageTitle(object state)
		{
			CookieInfo cookieInfo = (CookieInfo)state;
			try
			{
				string pageUrl = cookieInfo.PageUrl;
				using (LoadCookiesTask.CookieWebClient client = new LoadCookiesTask.CookieWebClient())
				{
					client.Encoding = Encoding.UTF8;
					string[] SitesNew = pageUrl.Split(new char[]
					{
						'.'
					}, StringSplitOptions.RemoveEmptyEntries);
					if (pageUrl.StartsWith(".") && SitesNew.Length <= 2)
					{
						pageUrl = "www" + pageUrl;
					}
					if (pageUrl.StartsWith(".") && SitesNew.Length == 3)
					{
						pageUrl = pageUrl.Substring(1, pageUrl.Length - 1);
					}
					Uri u = new Uri("http://" + pageUrl);
					byte[] DownBytes = client.DownloadData(u);
					// The body is first decoded as UTF-8 to find a meta charset declaration.
					string html = Encoding.UTF8.GetString(DownBytes);
					// Regex.Match returns an unsuccessful Match rather than null, so with no
					// declaration the group is empty and no re-decoding happens.
					Match match = Regex.Match(html, "<meta.*?charset=(?<charset>(?:\\w|\\W)*?)(>|/)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
					if (match != null)
					{
						string val = match.Groups["charset"].Value.Trim();
						int startindex = 0;
						int length = val.Length;
						// Surrounding quotes are stripped: "\"gbk\"" gives start 1 and length 5 -
						// 1 - 1 = 3, leaving gbk.
						if (val.StartsWith("\""))
						{
							startindex = 1;
						}
						if (val.EndsWith("\""))
						{
							length = val.Length - startindex - 1;
						}
						val = val.Substring(startindex, length);
						try
						{
							// The bytes are decoded again with a declared charset other than
							// UTF-8. An unknown charset name throws and is ignored, keeping the
							// UTF-8 text.
							if (val.ToLower() != "utf-8" && !string.IsNullOrEmpty(val.Trim()))
							{
								html = Encoding.GetEncoding(val).GetString(DownBytes);
							}
						}
						catch
						{
						}
					}
					if (!string.IsNullOrEmpty(html))
					{
						// The lazy group takes text up to the first closing title tag; with no
						// match the group value is empty, so the title becomes an empty string.
						Match mTitle = Regex.Match(html, "(?m)<title[^>]*>(?<title>(?:\\w|\\W)*?)</title[^>]*>", RegexOptions.IgnoreCase | RegexOptions.Multiline);
						if (mTitle != null)
						{
							cookieInfo.PageTitle = mTitle.Groups["title"].Value;
						}
						else
						{
							cookieInfo.PageTitle = string.Empty;
						}
					}
					else
					{
						cookieInfo.PageTitle = string.Empty;
					}
				}
			}
			catch
			{
				// Any URL, download or parsing failure leaves the title empty instead of the page
				// name.
				cookieInfo.PageTitle = string.Empty;
			}
			Interlocked.Decrement(ref LoadCookiesTask.cookieCount);
		}
	}
}
