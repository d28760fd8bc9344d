namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The device info of a backup: the backup takes the identity of the device backed up.</summary>
    internal class BackupDeviceInfo : ArchiveDeviceInfo, IMobileAssignable, IMobileWriteSync
    {
        public BackupDeviceInfo(ArchiveDevice device)
            : base(device)
        {
        }

        public void Assign(object source)
        {
            IDeviceInfo info = (IDeviceInfo)source;
            this.Record = new DeviceInfoRecord
            {
                DisplayName = info.DisplayName,
                Manufacturer = info.Manufacturer,
                Brand = info.Brand,
                Model = info.Model,
                OSPlatform = info.OSPlatform,
                OSVersion = info.OSVersion,
                SerialNumber = info.SerialNumber,
                PhoneNumber = info.PhoneNumber,
                IMEI = info.IMEI,
                ScreenWidth = info.ScreenSize.Width,
                ScreenHeight = info.ScreenSize.Height,
                HasRoot = info.HasRoot,
            };
            this.OnChanged();
        }

        public IAsyncTask Save(SyncCompletedHandler completed = null, object userState = null)
        {
            AsyncTask task = new AsyncTask(delegate (AsyncTask t, object state)
            {
                lock (this.Device.SyncRoot)
                {
                    RecordFile.WriteOne(this.Device.GetDataFile(ArchiveDevice.DeviceInfoFileName), this.Record);
                    this.Device.IsChanged = true;
                }
                return true;
            }, null, completed, userState);
            task.Start();
            return task;
        }
    }
}
