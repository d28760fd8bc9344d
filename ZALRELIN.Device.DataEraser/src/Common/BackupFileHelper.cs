using System;
using System.IO;
using ZALRELIN.Device.IOS;
using ZALRELIN.Serialization;

namespace ZALRELIN.Device.DataEraser.Common
{
    /// <summary>The property lists that make a folder an iTunes-style backup of the phone: Info, Status and Manifest.</summary>
    public static class BackupFileHelper
    {
        /// <summary>Makes the folder a (new, empty) backup of the phone.</summary>
        public static void CreateBackupFiles(string backupDir, IOSDevice device)
        {
            Directory.CreateDirectory(backupDir);
            CreateStatusPlist(backupDir, device, false);
            CrateBackupInfo(backupDir, device);
            CreateManifestPlist(backupDir, device, false);
        }

        /// <summary>Status.plist: the state of the backup; fullBackup tells whether it holds all the phone's files.</summary>
        public static void CreateStatusPlist(string backupDir, IOSDevice device, bool fullBackup)
        {
            new NSDictionary
            {
                { "IsFullBackup", fullBackup },
                { "Version", "3.3" },
                { "BackupState", "new" },
                { "SnapshotState", "finished" },
                { "Date", DateTime.UtcNow },
                { "UUID", Guid.NewGuid().ToString().ToUpperInvariant() },
            }.Save(Path.Combine(backupDir, "Status.plist"), NSPropertyListFormat.Binary);
        }

        /// <summary>Info.plist: the phone the backup is of.</summary>
        public static void CrateBackupInfo(string backupDir, IOSDevice device)
        {
            new NSDictionary
            {
                { "Device Name", device.DeviceInfo.DisplayName },
                { "Display Name", device.DeviceInfo.DisplayName },
                { "Product Type", device.BaseDevice.Info.ProductType ?? string.Empty },
                { "Product Version", device.BaseDevice.Info.ProductVersion.ToString() },
                { "Serial Number", device.DeviceInfo.SerialNumber },
                { "Unique Identifier", device.BaseDevice.UDID },
                { "Target Identifier", device.BaseDevice.UDID },
                { "Last Backup Date", DateTime.UtcNow },
            }.Save(Path.Combine(backupDir, "Info.plist"), NSPropertyListFormat.XmlFormat_v1_0);
        }

        /// <summary>Manifest.plist: the lockdown facts of the phone; the backup is not encrypted.</summary>
        public static void CreateManifestPlist(string backupDir, IOSDevice device, bool wasPasscodeSet)
        {
            new NSDictionary
            {
                { "IsEncrypted", false },
                { "Version", "10.0" },
                { "WasPasscodeSet", wasPasscodeSet },
                { "Date", DateTime.UtcNow },
                { "Lockdown", new NSDictionary
                    {
                        { "ProductVersion", device.BaseDevice.Info.ProductVersion.ToString() },
                        { "ProductType", device.BaseDevice.Info.ProductType ?? string.Empty },
                        { "UniqueDeviceID", device.BaseDevice.UDID },
                        { "SerialNumber", device.DeviceInfo.SerialNumber },
                        { "DeviceName", device.DeviceInfo.DisplayName },
                    }
                },
            }.Save(Path.Combine(backupDir, "Manifest.plist"), NSPropertyListFormat.Binary);
        }
    }
}
