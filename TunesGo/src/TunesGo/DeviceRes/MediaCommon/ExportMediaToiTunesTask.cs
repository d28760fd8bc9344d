using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.MediaCommon
{
    /// <summary>
    /// Exports songs (and playlists) of the device to the iTunes library as a batch, started at
    /// once.
    /// </summary>
    public class ExportMediaToiTunesTask : BatchExportTask
    {
        private readonly List<IExportItem> items;
        private int index;

        public ExportMediaToiTunesTask(IWin32Window owner, IMobileDevice device, List<IExportItem> items, bool force)
            : base(force, null, null)
        {
            this.items = items;
            foreach (IExportItem item in items)
            {
                item.Begin += item_Begin;
            }
            Start(items);
        }

        public event StatusChangedEventHandler StatusTextChangedEventHandler;

        public int FailedCount
        {
            get { return items.FindAll(item => item.Result == ExportResult.Failed).Count; }
        }

        private void item_Begin(object sender, EventArgs e)
        {
            index++;
            StatusChangedEventHandler handler = StatusTextChangedEventHandler;
            if (handler != null)
            {
                handler(string.Format(ML.GetText("INF_ExportMedias", "Exporting {0}(s)({1}/{2}) to {3}:{4}..."),
                    ML.GetText("INF_Music", "Music"), index, items.Count, "iTunes", ((IExportItem)sender).Name));
            }
        }
    }
}
