/*
 * Extends the common browser history record with source kinds, a source path and saved-page
 * details.
 */
using System.Data.SQLite;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.AppData.Data.Google
{
	public class GoogleHistoryRecord : BaseBrowserHistoryRecord
	{
		public GoogleHistoryRecord()
		{
		}

		public GoogleHistorySourceKinds sourceKinds;

		public string sourcePath;

		public GoogleSavedPageInfo savedPage;
	}
}
