using System.IO;
using ZALRELIN.Common.Data;
using ZALRELIN.Serialization;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>Safari's history in the backup: History.db from iOS 8, History.plist before.</summary>
    internal class BrowserHistoryList : BackupDBList<BrowserHistory, IBrowserHistory>, IBrowserHistoryList
    {
        public BrowserHistoryList(iTunesBackupDevice device)
            : base(device)
        {
        }

        protected override string DatabaseFile
        {
            get
            {
                int major = this.Device.Version.Major;
                BackupDirectoryInfo info = this.Device.BackupDirectoryInfo;
                return major >= 8 ? info.BrowserHistoryDBFullPath_iOS8 : major == 7 ? info.BrowserHistoryDBFullPath_iOS7 : info.BrowserHistoryDBFullPath_iOS6;
            }
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            if (this.Device.Version.Major >= 8)
            {
                return base.OnLoad(task, userState);
            }
            this.ListClear();
            NSDictionary root = NSDictionary.FromFile(this.DatabaseFile);
            NSArray dates = root == null ? null : root.TryGetArray("WebHistoryDates", null);
            for (int i = 0; dates != null && i < dates.Count; i++)
            {
                NSDictionary page = dates[i] as NSDictionary;
                if (page != null)
                {
                    this.ListAdd(new BrowserHistory(new HistoryRecord { Id = i, Url = page.TryGetString(""), Title = page.TryGetString("title") }));
                }
            }
            return true;
        }

        protected override void Read(SqliteHelper db)
        {
            foreach (HistoryRecord record in db.ExecuteDataList<HistoryRecord>(
                "select i.id as Id, i.url as Url, (select v.title from history_visits v where v.history_item = i.id order by v.visit_time desc limit 1) as Title from history_items i order by i.id"))
            {
                this.ListAdd(new BrowserHistory(record));
            }
        }
    }
}
