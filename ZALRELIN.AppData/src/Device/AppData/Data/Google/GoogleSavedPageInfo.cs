/*
 * Plain data about one saved page: its source file, account, original URL, title, label and save
 * time.
 */
using System;

namespace ZALRELIN.Device.AppData.Data.Google
{
	public class GoogleSavedPageInfo
	{
		public GoogleSavedPageInfo()
		{
		}

		public string SourceFile;

		public string AccountId;

		public string OriginalUrl;

		public string Title;

		public string Label;

		public DateTime SavedTime;
	}
}
