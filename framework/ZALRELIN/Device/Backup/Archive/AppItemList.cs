using System;
using System.IO;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The apps, kept in Apps.xml with their packages under Apps.</summary>
    internal class AppItemList : ArchiveList<AppItem, IDeviceAppItem, AppRecord>, IAppItemList
    {
        public AppItemList(ArchiveDevice device)
            : base(device, "Apps.xml")
        {
        }

        /// <summary>A new app for the package file; it is named after the file until told otherwise.</summary>
        public IDeviceAppItem Add(string destFileName)
        {
            string name = Path.GetFileNameWithoutExtension(destFileName);
            AppRecord record = this.NewRecord();
            record.PackageName = name;
            record.DisplayName = name;
            record.Path = "Apps/" + record.Id + "/" + Path.GetFileName(destFileName);
            record.AddedTime = DateTime.Now;
            return this.AddNew(record);
        }

        public IDeviceAppItem Find(string packageName)
        {
            foreach (IDeviceAppItem app in this)
            {
                if (string.Equals(app.PackageName, packageName, StringComparison.OrdinalIgnoreCase))
                {
                    return app;
                }
            }
            return null;
        }

        /// <summary>An app taken out takes its package with it (a system app has none).</summary>
        protected override void OnRemoved(AppRecord record)
        {
            string folder = record.Path == null ? null : Path.GetDirectoryName(this.Device.GetDataFile(record.Path));
            if (folder != null && Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        protected override AppItem CreateItem(AppRecord record)
        {
            return new AppItem(this.Device, this, record);
        }
    }
}
